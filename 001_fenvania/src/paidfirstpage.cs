/*
 * Shows the main categories of the paid content list from the main window's UserManager on the
 * first page container, tagged ContentType.premium.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace fenvania
{
    public class PaidFirstPage : FirstPage
    {
        public PaidFirstPage()
        {
            type = "paid";
        }

        protected override void GenerateData()
        {
            //Get Paid List
            FirstPageUI.Create_First_Page(main_win.UserManager.GetPaidContentList.m_common_MainCategoryList, ContentType.premium);
        }
    }

}
