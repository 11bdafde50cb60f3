/*
 * Holds a flag, an error count and an untyped list of main categories, and both the copy
 * constructor and ClearAll handle those three fields together.
 */
using System.Collections;

namespace fenvania
{
    public class CommonMainCategoryList
    {
        public bool b_AllMaincategoryOk;
        public int Int_errorcount;
        public ArrayList MainCategoryList;

        public CommonMainCategoryList()
        {
            b_AllMaincategoryOk = false;
            Int_errorcount = 0;
            MainCategoryList = new ArrayList();
        }

        public CommonMainCategoryList(CommonMainCategoryList tempcopy)
        {
            b_AllMaincategoryOk = tempcopy.b_AllMaincategoryOk;
            Int_errorcount = tempcopy.Int_errorcount;
            // Clone gives the copy its own list, but the elements in it are shared with the
            // source.
            MainCategoryList = (ArrayList)tempcopy.MainCategoryList.Clone();
        }

        public void ClearAll()
        {
            b_AllMaincategoryOk = false;
            Int_errorcount = 0;
            MainCategoryList.Clear();
        }
    }
}
