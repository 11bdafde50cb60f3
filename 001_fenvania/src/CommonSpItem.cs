/*
 * Holds one service provider's settings as strings, plus a list of its collected subcategories.
 * The default constructor sets each of the thirteen string fields to an empty string and creates
 * an empty list, so a fresh instance has no null fields. The copy constructor copies every field
 * from another instance and clones the list.
 */
using System;
using System.Collections;

namespace fenvania
{
    //New service provider struture
    public class CommonSpItem
    {
        public string strApiVersion;//Service Provider API version
        public string strSpId;  //Service Provider ID
        public string strSpName; //Service Provider Name
        public string strActionType;    //Action type
        public string strAuthType;
        /// <summary>
        /// Kept as text, so any arithmetic on it needs parsing first.
        /// </summary>
        public string strTotalSubcategoryCount; //Total number of subcategories
        public string strSubcategoryUrl;  //URL for collecting the list of subcategory    
        public string strSubcategoryGetFeatureUrl;
        public string strSubcategoryGetContentUrl;
        public string strSubcategoryGetContentDetailUrl;
        public string strSubcategoryGetRecommendUrl;
        public string strSubcategoryGetPackageUrl;
        public string strspurl;//记录另一个spurl，用于认证成功的时候用。

        /// <summary>
        /// Untyped ArrayList; nothing in this class fixes the type of its elements.
        /// </summary>
        public ArrayList SubcategoryList;  //collected subcategories on this service provider

        //构造
        public CommonSpItem()
        {
            strApiVersion = "";
            strSubcategoryUrl = "";
            strSubcategoryGetFeatureUrl = "";
            strSubcategoryGetContentUrl = "";
            strSubcategoryGetContentDetailUrl = "";
            strSubcategoryGetRecommendUrl = "";
            strSubcategoryGetPackageUrl = "";

            strSpId = "";
            strSpName = "";
            strActionType = "";
            strAuthType = "";
            strTotalSubcategoryCount = "";

            strspurl = "";

            SubcategoryList = new ArrayList();
        }

        //构造
        public CommonSpItem(CommonSpItem tempcopy)//拷贝构造函数
        {
            // A null argument throws NullReferenceException here, before any field is copied.
            strApiVersion = tempcopy.strApiVersion;
            strSubcategoryUrl = tempcopy.strSubcategoryUrl;
            strSubcategoryGetFeatureUrl = tempcopy.strSubcategoryGetFeatureUrl;
            strSubcategoryGetContentUrl = tempcopy.strSubcategoryGetContentUrl;
            strSubcategoryGetContentDetailUrl = tempcopy.strSubcategoryGetContentDetailUrl;
            strSubcategoryGetRecommendUrl = tempcopy.strSubcategoryGetRecommendUrl;
            strSubcategoryGetPackageUrl = tempcopy.strSubcategoryGetPackageUrl;

            strSpId = tempcopy.strSpId;
            strSpName = tempcopy.strSpName;
            strActionType = tempcopy.strActionType;
            strAuthType = tempcopy.strAuthType;
            strTotalSubcategoryCount = tempcopy.strTotalSubcategoryCount;

            strspurl = tempcopy.strspurl;

            // ArrayList.Clone is shallow: adding or removing entries on the copy leaves the source
            // list alone, but both lists hold the same element objects.
            SubcategoryList = (ArrayList)tempcopy.SubcategoryList.Clone();
        }
    }
}
