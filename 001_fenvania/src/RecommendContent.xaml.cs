/*
 * Code-behind for a user control that loads its markup and exposes one public content id field,
 * empty until assigned.
 */
using System.Windows.Controls;
using System.Windows;


namespace fenvania
{
    /// <summary>
    /// RecommendContent.xaml 的交互逻辑
    /// </summary>
    public partial class RecommendContent : UserControl
    {

        public RecommendContent()
        {
            InitializeComponent();
        }



        #region 初始化以及函数响应

        public string sp_contentid = "";
        #endregion

    }
}
