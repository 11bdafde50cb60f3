using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace fenvania
{
    /// <summary>
    /// One row of the list view: checkbox (delete mode), favourite mark, name and main category.
    /// A click on the row opens the content popup, as a thumbnail does.
    /// </summary>
    public partial class ListviewItem : UserControl
    {
        public ContentData m_Data;

        MainWindow main_win;
        bool b_click = false;

        /// <summary>
        /// True in delete mode; handed to the popup as the thumbnails do.
        /// </summary>
        public bool b_delete = true;

        public bool b_checkbox_del = false;

        public ListviewItem(ContentData Data, MainWindow mainwindow)
        {
            this.main_win = mainwindow;

            InitializeComponent();

            MouseLeftButtonDown += new MouseButtonEventHandler(ListviewItem_MouseDown);
            MouseLeftButtonUp += new MouseButtonEventHandler(ListviewItem_MouseUp);

            m_Data = Data;
            lb_name.Text = m_Data.Name;

            new SetImgBinding("Rows[8][2]", img_unchecked);
            new SetImgBinding("Rows[10][2]", img_checked);

            //标识fav
            if (main_win.fav_id_list.IndexOf(m_Data.SPContentID) != -1)
            {
                imageFav.Visibility = Visibility.Visible;
            }
            else
            {
                imageFav.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// The localised main-category name of the item, as the content list's dropdowns show it.
        /// With b_id the name is looked up from the item's main category id, otherwise from the
        /// name it carries.
        /// </summary>
        public string Get_str_maincate(ContentData data, bool b_id)
        {
            return fenvania.MainPage.content_list.load_str_maincate(main_win, b_id ? data.MainCategoryID : data.MainCategoryName);
        }

        private void ListviewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            b_click = true;
        }

        private void ListviewItem_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (b_click == true)
            {
                b_click = false;
                if (lb_name.Text.ToString() != "")
                {
                    main_win.contentpopup.Thumbnail_Click(m_Data, b_delete, false, true);
                }
            }
        }

        private void img_unchecked_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            b_click = false;
            img_checked.Visibility = Visibility.Visible;
            b_checkbox_del = true;
        }

        private void img_checked_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            b_click = false;
            img_checked.Visibility = Visibility.Hidden;
            b_checkbox_del = false;
        }
    }
}
