/*
 * Plain data holders: an icon entry that pairs an id with an image URL, a main-category record,
 * and an attribute with an index, a name and a value. Each default constructor leaves strings
 * empty, flags false and lists empty rather than null, so callers can read or append to them
 * without null checks. The category's copy constructor makes new list containers, but the items
 * inside them are shared with the source.
 */
using System. Collections. Generic;
using System. Linq;
using System. Text;
using System. Windows. Controls;
using System. Windows;
using System. Collections;

namespace fenvania
{

    public class IconItem
    {
        public string id;
        public string IconUrl;
        public IconItem( )
        {
            id = "";
            IconUrl = "";
        }
    }

    public class CommonMainCategoryItem
    {
        public BaseContentList BaseContentListGetData;
        public MainPage.MoreclickDelegate clickEvent;
        public string strSortOrder;
        public string strMainCategoryId;
        public string strMainCategoryName;
        public string strMainCategoryImageUrl;
        public ArrayList AllFirstPageShowList;
        public ArrayList FeatureFirstPageShowList;//精選Application：存放每個subpanel第一頁要show的content
        public ArrayList PaidFirstPageShowList;//付費Application
        /// <summary>
        /// These readiness flags start false and the copy constructor copies them as they are;
        /// nothing in this class ever sets them true.
        /// </summary>
        public bool b_AllFirstPageShowOk;
        public bool b_FeatureFirstPageShowOk;
        public bool b_AllSubcategoryOk;
        public bool b_PaidFirstPageShowOk;
        public ArrayList SpList;

        public CommonMainCategoryItem( )
        {
            clickEvent = null;
            BaseContentListGetData = null;
            strMainCategoryId = "";
            strSortOrder = "";
            strMainCategoryName = "";
            strMainCategoryImageUrl = "";
            b_AllSubcategoryOk = false;
            b_AllFirstPageShowOk = false;
            b_FeatureFirstPageShowOk = false;
            b_PaidFirstPageShowOk = false;
            SpList = new ArrayList( );

            AllFirstPageShowList = new ArrayList( );
            FeatureFirstPageShowList = new ArrayList( );
            PaidFirstPageShowList = new ArrayList( );
        }
        /// <summary>
        /// ArrayList.Clone makes a shallow copy, so the new item gets its own four lists, which can
        /// be added to or cleared without touching the source, while both sets of lists hold the
        /// same element objects. clickEvent and BaseContentListGetData are shared references. A
        /// null tempcopy, or any of its four lists set to null, throws.
        /// </summary>
        public CommonMainCategoryItem( CommonMainCategoryItem tempcopy )
        {
            clickEvent = tempcopy.clickEvent;
            BaseContentListGetData = tempcopy.BaseContentListGetData;
            strMainCategoryId = tempcopy.strMainCategoryId;
            strSortOrder = tempcopy.strSortOrder;
            strMainCategoryName = tempcopy.strMainCategoryName;
            strMainCategoryImageUrl = tempcopy.strMainCategoryImageUrl;
            b_AllSubcategoryOk = tempcopy.b_AllSubcategoryOk;
            b_AllFirstPageShowOk = tempcopy.b_AllFirstPageShowOk;
            b_FeatureFirstPageShowOk = tempcopy.b_FeatureFirstPageShowOk;
            b_PaidFirstPageShowOk = tempcopy.b_PaidFirstPageShowOk;
            SpList = ( ArrayList ) tempcopy.SpList.Clone( );
            AllFirstPageShowList = ( ArrayList ) tempcopy.AllFirstPageShowList.Clone( );
            FeatureFirstPageShowList = ( ArrayList ) tempcopy.FeatureFirstPageShowList.Clone( );
            PaidFirstPageShowList = ( ArrayList ) tempcopy.PaidFirstPageShowList.Clone( );
        }
    }

    public class AttrItem
    {
        public string Index = "";
        public string AttrName = "";
        public string AttrValue = "";
        public AttrItem( ) { }
    }

}
