/*
 * A loading indicator control that shows one of eight images at a time, moved to the next image by
 * a 100 ms DispatcherTimer on the UI thread. Its look follows the main window's skin: the skin is
 * applied once at construction and again on each ChangeSkin event. The frames only move after
 * StartAni is called. StopAni freezes the current frame and keeps the index, so a restart resumes
 * from that frame.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Data;
using System.Windows.Threading;

namespace fenvania
{
    public partial class LoadingAni : UserControl
    {
        private DispatcherTimer secTimer;
        string _timeer = "";
        int iIndex = 0;
       MainWindow main_win;

        public LoadingAni(MainWindow mainwindow)
        {
            this.InitializeComponent();//加載xaml中的控件
            lb_loading.Content = CommonString.strLoading;
            main_win = mainwindow;
            MainWinChangeSkin(main_win.skinfolder);
            main_win.uifunc.ChangeSkin += new ChangeSkinDelegate(MainWinChangeSkin);
            this.secTimer = new DispatcherTimer();
            secTimer.Interval = new TimeSpan( 0, 0, 0, 0, 100 ); //Set Interval to 100 milliseconds
            secTimer.Tick += new EventHandler( RefreshImg );

        }

        public void StartAni()
        {
            _timeer = "";
            secTimer.Start( ); //Start the timer
        }

        public void StopAni( )
        {
            secTimer.Stop( );//stop the timer
        }

        /// <summary>
        /// The default skin is recognised only by this exact string, and any other folder is loaded
        /// as a special skin. The whole Resources dictionary is replaced, and the same instance is
        /// handed to the main window. The combined path must be absolute, or the Uri constructor
        /// throws.
        /// </summary>
        void MainWinChangeSkin( string foldername )
        {
            DataTable dt = new DataTable();
            if( foldername == "skin\\default\\" )
            {
               dt = GetSkin.GetDefaultSkin( );
            }
            else
            {
                dt = GetSkin.GetSpecialSkin( foldername );
                DataContext = null;
            }

            DataContext = dt;

            string dicstr = CommonStringPath.commonpath + foldername + "\\Dictionary.xaml";

            Uri uri = new Uri( dicstr, UriKind.Absolute );
            ResourceDictionary dictionary = new ResourceDictionary( );
            dictionary.Source = uri;
            Resources = dictionary;
            main_win.resource = dictionary;
        }

        public void SetPosition( )
        {
            // Centres the control horizontally: a resolution 1024 wide gives a left of (1024 - 66)
            // / 2 = 479. The three SetPosition variants differ only in their extra offsets.
            Canvas.SetLeft( this, ( main_win.cur_resolution.Width - 66 ) / 2 );
            Canvas.SetTop( this, ( main_win.cur_resolution.Height - 95 ) / 2 - 30 );
            Panel.SetZIndex( this, 20 );
        }
        public void SetPosition_Contentlist( )
        {
            Canvas.SetLeft( this, ( main_win.cur_resolution.Width - 66 ) / 2 );
            Canvas.SetTop( this, ( main_win.cur_resolution.Height - 95 ) / 2 - 133 );
            Panel.SetZIndex( this, 20 );
        }

        public void SetPosition_ListView( )
        {
            Canvas.SetLeft( this, ( main_win.cur_resolution.Width - 66 ) / 2 - 50);
            Canvas.SetTop( this, ( main_win.cur_resolution.Height - 95 ) / 2 - 143 );
            Panel.SetZIndex( this, 20 );
        }

        public void RefreshImg( object source, EventArgs e )
        {
            _timeer += string.Format( "{0}:{1}:{2},{3}", DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond ) + "\n";

            // The order is shifted by one, so iIndex 0 shows image_l2 and image_l1 comes last.
            // Every tick hides all eight images before showing one, so exactly one stays visible.
            Image[ ] imgarr = new Image[]{
            this.image_l2,
            this.image_l3,
            this.image_l4,
            this.image_l5,
            this.image_l6,
            this.image_l7,
            this.image_l8,
            this.image_l1,
        };

            foreach ( Image img in imgarr )
            {
                img.Visibility = Visibility.Hidden;
            }
            imgarr[iIndex].Visibility = Visibility.Visible;
            iIndex++;
            if ( iIndex == 8 ) iIndex = 0;
        }

    }
}
