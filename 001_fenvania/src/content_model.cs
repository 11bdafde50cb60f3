using System.Collections;

namespace fenvania
{
	/// <summary>
	/// Holds the full main category list plus a flag for whether all of it has loaded and a count
	/// of failed loads. ClearAll returns it to the state the parameterless constructor gives.
	/// </summary>
	public class common_MainCategoryList
	{
		public bool b_AllMaincategoryOk;
		public int Int_errorcount;
		public ArrayList MainCategoryList = null;		
		
		public common_MainCategoryList ()
		{		
			b_AllMaincategoryOk = false;	
			Int_errorcount = 0;
			MainCategoryList = new ArrayList ();
		}
		
		
		/// <summary>
		/// Clone is shallow: the copy gets its own ArrayList, but the category items inside are the
		/// same objects, so editing an item through one list shows in both.
		/// </summary>
		public common_MainCategoryList (common_MainCategoryList tempcopy)
		{		
			b_AllMaincategoryOk = tempcopy.b_AllMaincategoryOk;	
			Int_errorcount = tempcopy.Int_errorcount;
			MainCategoryList = (ArrayList)tempcopy.MainCategoryList.Clone ();
		}
		
		
		public void ClearAll ()
		{
			b_AllMaincategoryOk = false;	
			Int_errorcount = 0;
			MainCategoryList.Clear ();
		}
		
	}
	
	/// <summary>
	/// One main category. SpList holds common_SpItem entries, which content_list indexes by
	/// m_sp_index. The three first-page lists each have their own ready flag.
	/// </summary>
	public class common_MainCategoryItem
	{
		public string strSortOrder;
		public string strMainCategoryId;
		public string strMainCategoryName;
		public string strMainCategoryImageUrl;
		
		public ArrayList AllFirstPageShowList;
		public ArrayList FeatureFirstPageShowList;
		public ArrayList PaidFirstPageShowList;
		
		public bool b_AllFirstPageShowOk;
		public bool b_FeatureFirstPageShowOk;
		public bool b_AllSubcategoryOk;
		public bool b_PaidFirstPageShowOk;
		
		
		public ArrayList SpList;
		
		public BaseContentList BaseContentListGetData;
		//回调函数
		public MoreclickDelegate clickEvent;
		
		public common_MainCategoryItem ()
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
			
			SpList = new ArrayList ();

			AllFirstPageShowList = new ArrayList ();
			FeatureFirstPageShowList = new ArrayList ();
			PaidFirstPageShowList = new ArrayList ();
		}
		
		/// <summary>
		/// The callback and data source are shared by reference. The four lists are shallow clones:
		/// adding or removing providers in the copy leaves the source alone, but the providers
		/// themselves are shared.
		/// </summary>
		public common_MainCategoryItem (common_MainCategoryItem tempcopy)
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
			
			SpList = (ArrayList)tempcopy.SpList.Clone ();
			
			
			AllFirstPageShowList = (ArrayList)tempcopy.AllFirstPageShowList.Clone ();
			FeatureFirstPageShowList = (ArrayList)tempcopy.FeatureFirstPageShowList.Clone ();
			PaidFirstPageShowList = (ArrayList)tempcopy.PaidFirstPageShowList.Clone ();
		}
	}
	
	/// <summary>
	/// One provider under a main category, with the endpoint URLs used to fetch its subcategories,
	/// features, content, details, recommendations and packages.
	/// </summary>
	public class common_SpItem
	{		
		public string strApiVersion;				//spinfo获取apiVersion	
	
		public string strSubcategoryUrl;			//spinfo获取subcategory的url	
		public string strSubcategoryGetFeatureUrl;	//getFeatures的url	
		public string strSubcategoryGetContentUrl;	//getContent的url	
		public string strSubcategoryGetContentDetailUrl;//查看详细信息	
		public string strSubcategoryGetRecommendUrl;	//推荐
		public string strSubcategoryGetPackageUrl;		
			
		public string strSpId;
		public string strSpName;	
		public string strActionType;				
		public string strAuthType;
		public string strTotalSubcategoryCount;	
		public string strspurl;
		
		/// <summary>
		/// Each entry is a common_SubcategoryItem. content_list reads entry 0 with an empty
		/// strSubcategoryId, as the only entry, to mean the provider has no real subcategories and
		/// skips filtering.
		/// </summary>
		public ArrayList SubcategoryList;
		
		public common_SpItem ()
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
			
			SubcategoryList = new ArrayList ();
		}
		
		public common_SpItem (common_SpItem tempcopy)
		{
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
			
			// Shallow clone: the copy shares its subcategory objects, including their content
			// lists, with the source.
			SubcategoryList = (ArrayList)tempcopy.SubcategoryList.Clone ();
		}
	}
	
	
	/// <summary>
	/// One subcategory, with separate All, Free and Paid content sets plus the set the list page
	/// shows.
	/// </summary>
	public class common_SubcategoryItem
	{
		public string strSortOrder;
		public string strSubcategoryId;
		public string strSubcategoryName;
		public string strContentType;
		
		/// <summary>
		/// content_list stops background paging once this is above 1 with no page gained, and
		/// forces a display once it is above 3.
		/// </summary>
		public int Int_errorcount;
		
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
		
		/// <summary>
		/// Ready only together with a matching m_GUID. content_list ignores results whose m_GUID
		/// differs from the refresh it started.
		/// </summary>
		public bool b_contentOk;	
		public int Int_ContentCount;
		public ArrayList ContentList;
		
		public string m_GUID;
		
		//搜索文件列表
		public bool b_searckOk;
		public ArrayList SearchList;
		
		public bool b_add_all;
		
		public common_SubcategoryItem ()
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
			All_ContentList = new ArrayList ();
			
			b_Free_contentOk = false;
			Int_Free_ContentCount = 0;
			Int_Free_PageNum = 1;
			Free_ContentList = new ArrayList ();
			
			b_Paid_contentOk = false;
			Int_Paid_ContentCount = 0;
			Int_Paid_PageNum = 1;						
			Paid_ContentList = new ArrayList ();
			
			b_contentOk = false;
			// -1 means not yet fetched. content_list treats 0 as a fetch that returned nothing and
			// stops paging, so the start value must not be 0.
			Int_ContentCount = -1;
			ContentList = new ArrayList ();
			
			m_GUID = "";
			
			b_searckOk = false;
			SearchList = new ArrayList ();
			
			b_add_all = false;
		}
		
		
	    public common_SubcategoryItem (common_SubcategoryItem tempcopy)
		{
			strContentType = tempcopy.strContentType;
			strSubcategoryId = tempcopy.strSubcategoryId;	
			strSubcategoryName = tempcopy.strSubcategoryName;
			strSortOrder = tempcopy.strSortOrder;
			
			Int_errorcount = tempcopy.Int_errorcount;
			
			b_All_contentOk = tempcopy.b_All_contentOk;
			Int_All_ContentCount = tempcopy.Int_All_ContentCount;
			Int_All_PageNum = tempcopy.Int_All_PageNum;
			All_ContentList = (ArrayList)tempcopy.All_ContentList.Clone ();
			
			b_Free_contentOk = tempcopy.b_Free_contentOk;
			Int_Free_ContentCount = tempcopy.Int_Free_ContentCount;
			Int_Free_PageNum = tempcopy.Int_Free_PageNum;
			Free_ContentList = (ArrayList)tempcopy.Free_ContentList.Clone ();
			
			b_Paid_contentOk = tempcopy.b_Paid_contentOk;
			Int_Paid_ContentCount = tempcopy.Int_Paid_ContentCount;
			Int_Paid_PageNum = tempcopy.Int_Paid_PageNum;						
			Paid_ContentList = (ArrayList)tempcopy.Paid_ContentList.Clone ();
			
			b_contentOk = tempcopy.b_contentOk;
			Int_ContentCount = tempcopy.Int_ContentCount;
			ContentList = (ArrayList)tempcopy.ContentList.Clone ();
			
			m_GUID = tempcopy.m_GUID;
			
			b_searckOk = tempcopy.b_searckOk;
			SearchList = (ArrayList)tempcopy.SearchList.Clone ();
			
			// Never copied: every copy starts with b_add_all false, whatever the source holds.
			b_add_all = false;
		}
		
		
		
	}
	
	
	/// <summary>
	/// A purchasable package with its price, currency and payment URI, plus the subcategories it
	/// covers.
	/// </summary>
	public class common_PackageItem
	{
		public string strPackageId;
		
		public string strPaymentUri;	
		public string strPackageDesc;
		public string strPrice;
		public string strCurrency;	//货币类型
		
		public ArrayList SubcategoryList = new ArrayList ();
		
		public common_PackageItem ()
		{
			strPackageId = "";
		
			strPaymentUri = "";	
			strPackageDesc = "";
			strPrice = "";
			strCurrency = "";
			
			SubcategoryList = new ArrayList ();
			
		}
		
		public common_PackageItem (common_PackageItem tempcopy)
		{
			strPackageId = tempcopy.strPackageId;
		
			strPaymentUri = tempcopy.strPaymentUri;	
			strPackageDesc = tempcopy.strPackageDesc;
			strPrice = tempcopy.strPrice;
			strCurrency = tempcopy.strCurrency;
			
			// Not cloned: the copy and the source share one list, so a change through either shows
			// in both.
			SubcategoryList = tempcopy.SubcategoryList;
		}
	}
}
