/*
 * Shows the main categories of the featured content list from the main window's UserManager on the
 * first page container, tagged ContentType.featured.
 */
using System.Collections.Generic;

namespace fenvania
{
    public class FeaturedFirstPage :FirstPage 
    {
        public FeaturedFirstPage()
        {
            type = "featured";
        }

        protected override void GenerateData()
        {    
            //Get Featured List
            FirstPageUI.Create_First_Page(main_win.UserManager.GetFeatureContentList.m_common_MainCategoryList,ContentType.featured);
        }
    }
}
