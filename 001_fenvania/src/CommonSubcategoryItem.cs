/*
 * Caches one subcategory's identity and its content lists in three parallel sets (all, free and
 * paid), each with a loaded flag, a total count and a current page. It also keeps a working list
 * and a search list. A new item starts with every list empty and every loaded flag false. The copy
 * constructor copies everything except b_add_all.
 */
using System.Collections;

namespace fenvania
{
    public class CommonSubcategoryItem
    {
        public string strSortOrder;
        public string strSubcategoryId;
        public string strSubcategoryName;
        public string strContentType;

        public int Int_errorcount;

        /// <summary>
        /// The all, free and paid groups follow the same pattern. A change to one group's fields
        /// should be mirrored in the other two groups and in both constructors.
        /// </summary>
        public bool b_All_contentOk;
        public int Int_All_ContentCount;
        public int Int_All_PageNum;
        public ArrayList All_ContentList;

        public bool b_Free_contentOk;
        public int Int_Free_ContentCount;
        public int Int_Free_PageNum;
        public ArrayList Free_ContentList;

        public bool b_Paid_contentOk;
        public int Int_Paid_ContentCount;
        public int Int_Paid_PageNum;
        public ArrayList Paid_ContentList;

        public bool b_contentOk;                //这个标识每次都重置
        public int Int_ContentCount;            //每次需要重置 
        public ArrayList ContentList;           //每次需要重置 
        public string m_GUID;

        public bool b_searckOk;
        public ArrayList SearchList;            ///这个列表值暂存,可用于下次检索,手动删除

        public bool b_add_all;           //记录 添加all listbox
        
        public CommonSubcategoryItem()
        {
            strContentType = "";
            strSubcategoryId = "";
            strSubcategoryName = "";
            strSortOrder = "";
            Int_errorcount = 0;

            b_All_contentOk = false;
            Int_All_ContentCount = 0;
            // Page numbers start at 1, not 0.
            Int_All_PageNum = 1;
            All_ContentList = new ArrayList();

            b_Free_contentOk = false;
            Int_Free_ContentCount = 0;
            Int_Free_PageNum = 1;
            Free_ContentList = new ArrayList();

            b_Paid_contentOk = false;
            Int_Paid_ContentCount = 0;
            Int_Paid_PageNum = 1;
            Paid_ContentList = new ArrayList();

            b_contentOk = false;
            // Starts at -1 rather than 0, so until it is set it cannot be mistaken for a real
            // count of zero.
            Int_ContentCount = -1;
            ContentList = new ArrayList();
            m_GUID = "";

            b_searckOk = false;
            SearchList = new ArrayList();

            b_add_all = false;

        }

        public CommonSubcategoryItem(CommonSubcategoryItem tempcopy)
        {
            strContentType = tempcopy.strContentType;
            strSubcategoryId = tempcopy.strSubcategoryId;
            strSubcategoryName = tempcopy.strSubcategoryName;
            strSortOrder = tempcopy.strSortOrder;
            Int_errorcount = tempcopy.Int_errorcount;

            b_All_contentOk = tempcopy.b_All_contentOk;
            Int_All_ContentCount = tempcopy.Int_All_ContentCount;
            Int_All_PageNum = tempcopy.Int_All_PageNum;
            // Clone gives each copy its own lists, but the stored elements are shared, so changing
            // an element through one item is visible through the other.
            All_ContentList = (ArrayList)tempcopy.All_ContentList.Clone();

            b_Free_contentOk = tempcopy.b_Free_contentOk;
            Int_Free_ContentCount = tempcopy.Int_Free_ContentCount;
            Int_Free_PageNum = tempcopy.Int_Free_PageNum;
            Free_ContentList = (ArrayList)tempcopy.Free_ContentList.Clone();

            b_Paid_contentOk = tempcopy.b_Paid_contentOk;
            Int_Paid_ContentCount = tempcopy.Int_Paid_ContentCount;
            Int_Paid_PageNum = tempcopy.Int_Paid_PageNum;
            Paid_ContentList = (ArrayList)tempcopy.Paid_ContentList.Clone();

            b_contentOk = tempcopy.b_contentOk;
            Int_ContentCount = tempcopy.Int_ContentCount;
            ContentList = (ArrayList)tempcopy.ContentList.Clone();
            m_GUID = tempcopy.m_GUID;

            b_searckOk = tempcopy.b_searckOk;
            SearchList = (ArrayList)tempcopy.SearchList.Clone();

            // Always reset instead of copied, so a copied item starts with b_add_all false
            // whatever the source held.
            b_add_all = false;
        }
    }
}
