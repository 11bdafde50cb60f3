/*
 * Holds a subcategory's name, id and index as strings, all initially empty.
 */
namespace fenvania
{
    public class SubcategoryItem
    {
        public SubcategoryItem()
        {
        }
        public string strSubcategoryName = "";
        public string strSubcategoryId = "";
        public string strIndex = "";
    }
}
