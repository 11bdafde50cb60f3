/*
 * A drop-down list entry control that sizes its two background images and label from a given width
 * and height, then reports a left click through one of three events, chosen by which constructor
 * built it. The name-and-id constructor raises clickEvent with a PlaylistInfo, the name-only one
 * raises clickEvent2 with the action string, and the index constructor raises clickEvent3 with the
 * index and name. Hovering shows img_bg and starts lbani on the label text, and leaving hides it
 * and stops lbani. lbani is only created when the Loaded handler runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;



namespace fenvania
{
    public delegate void PlaylistItemDelegate(PlaylistInfo info);
    public delegate void ComboDelegate(int index, string name);
    public partial class DropDownItem : UserControl
    {
        private TextBlockAni lbani;
       
        public string action;
        public int index;
        public string sel_name;

        public PlaylistInfo playlistinfo = new PlaylistInfo();
        /// <summary>
        /// Worked example: width 200 and height 30 give img_bg a width of 181 at left 8 and a
        /// height of 27, and give the label a width of 171 at left 14.
        /// </summary>
        public DropDownItem(string name, string id, double width, double hight)
        {
            InitializeComponent();
            item_canvas.MouseLeftButtonUp += new MouseButtonEventHandler(item_canvas_MouseLeftButtonUp);
            this.uc_dropdownitem.Width = width;
            this.uc_dropdownitem.Height = hight;
            img_bg1.Width = width;
            img_bg1.Height = hight;
            Canvas.SetLeft(img_bg, 8);
            img_bg.Width = width-19;
            img_bg.Height = hight-3;
            lb_name.Width = width - 29;
            Canvas.SetLeft(lb_name, 14);
           
            this.playlistinfo.name = name;
            this.playlistinfo.id = id;
            lb_name.Text = playlistinfo.name;
          

           
        }

        /// <summary>
        /// Uses smaller insets than the playlist constructor: width 200 gives img_bg a width of 191
        /// and the label a width of 175 at left 12. The left position of img_bg is not set here.
        /// </summary>
        public DropDownItem(string name,double width, double hight)
        {
            InitializeComponent();
            item_canvas.MouseLeftButtonUp += new MouseButtonEventHandler(item_canvas_MouseLeftButtonUp2);
            this.uc_dropdownitem.Width = width;
            this.uc_dropdownitem.Height = hight;
            img_bg1.Width = width;
            img_bg1.Height = hight;
            img_bg.Width = width - 9;
            img_bg.Height = hight - 3;
            lb_name.Width = width - 25;
            Canvas.SetLeft(lb_name, 12);
            this.action = name;
            lb_name.Text = name;
        }
        
        /// <summary>
        /// Same layout as the action constructor, but stores the index and the name so that a click
        /// can report both through clickEvent3.
        /// </summary>
        public DropDownItem(int i,string name, double width,double hight)
        {
            InitializeComponent();

            item_canvas.MouseLeftButtonUp += new MouseButtonEventHandler(item_canvas_MouseLeftButtonUp3);
            this.uc_dropdownitem.Width = width;
            this.uc_dropdownitem.Height = hight;
            img_bg1.Width = width;
            img_bg1.Height = hight;
            img_bg.Width = width - 9;
            img_bg.Height = hight - 3;
            lb_name.Width = width - 25;
            Canvas.SetLeft(lb_name, 12);
            this.index = i;
            this.sel_name = name;
            lb_name.Text = name;
        }

        /// <summary>
        /// Each call takes another 20 off the current label width, so calling it twice narrows the
        /// label by 40.
        /// </summary>
        public void Setlb_nameWidth()
        {
            this.lb_name.Width = this.lb_name.Width - 20;
        }

        /// <summary>
        /// Each public event adds and removes handlers on a private backing event, which the
        /// matching click handler below invokes directly.
        /// </summary>
        private event PlaylistItemDelegate _clickEvent;
        public event PlaylistItemDelegate clickEvent
        {
            add { _clickEvent += value; }
            remove { _clickEvent -= value; }
        }

        private event PlyDelegate _clickEvent2;
        public event PlyDelegate clickEvent2
        {
            add { _clickEvent2 += value; }
            remove { _clickEvent2 -= value; }
        }

        private event ComboDelegate _clickEvent3;
        public event ComboDelegate clickEvent3
        {
            add { _clickEvent3 += value; }
            remove { _clickEvent3 -= value; }
        }


        /// <summary>
        /// Only the name-and-id constructor subscribes this handler, so it passes the playlistinfo
        /// that constructor filled in.
        /// </summary>
        void item_canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _clickEvent(playlistinfo);
        }

        void item_canvas_MouseLeftButtonUp2(object sender, MouseButtonEventArgs e)
        {
            _clickEvent2(action);
        }
        void item_canvas_MouseLeftButtonUp3(object sender,MouseButtonEventArgs e)
        {
            _clickEvent3(index,sel_name);
        }

        /// <summary>
        /// lbani stays null until Loaded has run, so a hover before that only shows the background.
        /// </summary>
        private void item_canvas_MouseEnter(object sender, MouseEventArgs e)
        {
            img_bg.Visibility = Visibility.Visible;
            if (lbani != null)
            {
                lbani.StartAni(this.lb_name.Text.ToString());
            }
        }

        private void item_canvas_MouseLeave(object sender, MouseEventArgs e)
        {
            img_bg.Visibility = Visibility.Hidden;
            if (lbani != null)
            {
                lbani.StopAni();
            }
        }

        /// <summary>
        /// Creates the animation helper for lb_name, which the enter and leave handlers then use.
        /// </summary>
        private void item_canvas_Loaded(object sender, RoutedEventArgs e)
        {
            lbani = new TextBlockAni(this.lb_name);
        }

    }
}
