/*
 * Shows the main categories of the all-content list from the main window's UserManager on the
 * first page container, tagged ContentType.all.
 */
using System.Collections.Generic;

namespace fenvania
{
    public class AllFirstPage : FirstPage
    {
        public AllFirstPage()
        {
            type = "all";
        }

        protected override void GenerateData()
        {
            //Get All List
            FirstPageUI.Create_First_Page(main_win.UserManager.GetAllContentList.m_common_MainCategoryList, ContentType.all);
        }
    }
}
