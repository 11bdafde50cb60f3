/*
 * Value struct holding a subcategory id, a name, a flag, an error counter and an ArrayList.
 */
using System.Collections;

namespace fenvania
{
    public struct _subcategory
    {
        public string subcategoryid;
        public string name;
        public bool bIsDataOk;
        public int error_cnt;
        public ArrayList ThumbnailDataList;

    }
}
