/*
 * Shows a one-row strip of media thumbnails across the screen width and pages through a list of
 * ContentData items one page at a time. InitWindow works out from the window width how many tiles
 * fit, then builds three equal canvases side by side: the visible page, a previous page to its
 * left and a next page to its right, with opaque side panels covering the margins. UpdateList,
 * SetList and RefreshPlayList take a list from the caller and choose which page to draw. The arrow
 * handlers change page either at once or by filling the neighbouring canvas and letting a 50 ms
 * DispatcherTimer slide both canvases 100 units per tick. CurrentPage, CountPerPage and the saved
 * left offsets are shared by all these steps, and the end of each slide redraws the visible canvas
 * and puts the moved canvases back in place.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using WinForms = System.Windows.Forms;

namespace fenvania
{
    /// <summary>
    /// Playlist.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PlayList : Window
    {
        /// <summary>
        /// Items are cast to ContentData wherever they are read, so every element must be a
        /// ContentData.
        /// </summary>
        private ArrayList CurrentPlayList = new ArrayList();
        public Canvas ItemCanvas;
        private Canvas NextCanvas;
        private Canvas PreCanvas;
        /// <summary>
        /// Number of tiles on one page, set once by InitWindow from the window width; every page
        /// and index calculation divides or multiplies by it.
        /// </summary>
        public int CountPerPage;
        private double ItemWidth;
        /// <summary>
        /// Page number starting at 1; the first item of a page is CountPerPage * (CurrentPage - 1).
        /// </summary>
        private int CurrentPage;
        /// <summary>
        /// Playlist index of the item whose tile DisplayItems(list, FirstIndex) draws highlighted.
        /// </summary>
        private int CurrentIndex;
        /// <summary>
        /// Left offsets saved at the end of InitWindow, used to put the canvases back after a
        /// slide.
        /// </summary>
        private double OriginalLeft_ItemCanvas;
        private double OriginalLeft_NextCanvas;
        private double OriginalLeft_PreCanvas;
        private Image left_arrow = new Image();
        private Image right_arrow = new Image();
        private int TotalPage = 1;
        /// <summary>
        /// Each timer drives one slide direction; while one is running, the other arrow does not
        /// start a slide.
        /// </summary>
        private DispatcherTimer Timer_NextMove;
        private DispatcherTimer Timer_PreMove;
        public MainWindow main_win;
        public PlayList(MainWindow MainWin)
        {
            
            InitializeComponent();
            // Width, Height, Left and Top must be set before InitWindow, which lays out the arrows
            // and canvases from this.Width.
            WindowStartupLocation = WindowStartupLocation.Manual;
            Size resolution = common.GetCurrentResolution();
            DPI dpi = common.GetCurrentDPI();
            // The window size is multiplied by the DPI factors and MainCanvas is scaled by their
            // inverse.
            Width = resolution.Width * dpi.dpi_x;
            Height = 144;
            Left = 0;
            Top = resolution.Height / dpi.dpi_y;
            MainCanvas.RenderTransform = new ScaleTransform(1.0 / dpi.dpi_x, 1.0 / dpi.dpi_y, 0, 0);
            Color maincolor = Color.FromArgb(255, 0, 3, 4);
            Background = new SolidColorBrush(maincolor);
            // main_win must be set before the skin is loaded (it receives the resource dictionary)
            // and before InitWindow builds a Thumbnail with it.
            main_win = MainWin;
            main_win_ChangeSkin(main_win.skinfolder);
            // Later skin changes from the main window reload this window's table and resources
            // through the same handler.
            main_win.uifunc.ChangeSkin += new ChangeSkinDelegate(main_win_ChangeSkin);
            InitWindow();
            Timer_NextMove = new DispatcherTimer();
            Timer_NextMove.Interval = new TimeSpan(0, 0, 0, 0, 50);
            Timer_NextMove.Tick += new EventHandler(NextMove);
            Timer_PreMove = new DispatcherTimer();
            Timer_PreMove.Interval = new TimeSpan(0, 0, 0, 0, 50);
            Timer_PreMove.Tick += new EventHandler(PreMove);
        }

        /// <summary>
        /// Loads the skin table as DataContext, which the image bindings read their "Rows[i][j]"
        /// paths from, and replaces this window's resources with the skin folder's Dictionary.xaml,
        /// also handing that dictionary to the main window.
        /// </summary>
        void main_win_ChangeSkin(string foldername)
        {
            DataTable dt = new DataTable();
            // Only the exact folder string skin\default\ selects the built-in table; any other
            // folder is read as a special skin.
            if (foldername == @"skin\default\") dt = GetSkin.GetDefaultSkin();
            else
            {
                dt = GetSkin.GetSpecialSkin(foldername);
                this.DataContext = null;
            }
            this.DataContext = dt;
            // The folder string is appended directly after the common path, so it must carry its
            // own trailing separator for the path to be well formed.
            string requestsrc = CommonStringPath.commonpath + foldername + @"\Dictionary.xaml";

            Uri xamluri = new Uri(requestsrc, UriKind.Absolute);
            ResourceDictionary rd = new ResourceDictionary();
            rd.Source = xamluri;
            this.Resources = rd;
            main_win.resource = rd;
        }

        /// <summary>
        /// Shows each arrow only when there is a page in its direction, and recomputes TotalPage on
        /// the way.
        /// </summary>
        private void SetArrowState()
        {
            if (CurrentPage <= 1)
            {
                left_arrow.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                left_arrow.Visibility = System.Windows.Visibility.Visible;
            }

            // TotalPage is the count divided by CountPerPage, rounded up: 20 items at 9 per page
            // gives 20 % 9 = 2, so 20 / 9 + 1 = 3 pages. An empty list gives 0 pages, so the right
            // arrow is hidden.
            if (CurrentPlayList.Count % CountPerPage == 0)
            {
                TotalPage = CurrentPlayList.Count / CountPerPage;
            }
            else
            {
                TotalPage = CurrentPlayList.Count / CountPerPage + 1;
            }            

            if (CurrentPage >= TotalPage)
            {
                right_arrow.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                right_arrow.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Always redraws, so the highlight moves to the tile at index even when the page stays the
        /// same.
        /// </summary>
        public void UpdateList(ArrayList list, int index)
        {
            
            CurrentPlayList = list;
            // Page holding index: with 9 per page, index 20 gives 20 / 9 + 1 = 3, drawn from item
            // 18.
            int pageIndex = index / CountPerPage + 1;
            CurrentIndex = index;
            CurrentPage = pageIndex;            
            DisplayItems(CurrentPlayList, (pageIndex - 1) * CountPerPage);
            SetArrowState();
        }

        /// <summary>
        /// Same page choice as UpdateList, but the tiles are redrawn only when the page changes; on
        /// the same page the tiles, and with them the highlight drawn by DisplayItems, stay as they
        /// were.
        /// </summary>
        public void SetList(ArrayList list, int index)
        {
            CurrentPlayList = list;
            int pageIndex = index / CountPerPage + 1;
            CurrentIndex = index;
            if (pageIndex != CurrentPage)
            {
                
                CurrentPage = pageIndex;
                DisplayItems(CurrentPlayList, (pageIndex - 1) * CountPerPage);
            }
            SetArrowState();
            // The timers are created here only when they are null.
            if (Timer_NextMove == null)
            {
                Timer_NextMove = new DispatcherTimer();
                Timer_NextMove.Interval = new TimeSpan(0, 0, 0, 0, 50);
                Timer_NextMove.Tick += new EventHandler(NextMove);
            }
            if (Timer_PreMove == null)
            {
                Timer_PreMove = new DispatcherTimer();
                Timer_PreMove.Interval = new TimeSpan(0, 0, 0, 0, 50);
                Timer_PreMove.Tick += new EventHandler(PreMove);
            }

        }
        /// <summary>
        /// Unlike the other constructor, this one neither loads a skin nor subscribes to skin
        /// changes; it shows the first page of the given list with no tile highlighted.
        /// </summary>
        public PlayList(ArrayList list, MainWindow MainWin)
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.Manual;
            Size resolution = common.GetCurrentResolution();
            DPI dpi = common.GetCurrentDPI();
            Width = resolution.Width * dpi.dpi_x;
            Height = 144;
            Left = 0;
            Top = resolution.Height / dpi.dpi_y;
            MainCanvas.RenderTransform = new ScaleTransform(1.0 / dpi.dpi_x, 1.0 / dpi.dpi_y, 0, 0);
            Color maincolor = Color.FromArgb(255, 0, 3, 4);
            Background = new SolidColorBrush(maincolor);
            main_win = MainWin;
            InitWindow();
            CurrentPlayList = list;
            DisplayItems(CurrentPlayList);
            CurrentPage = 1;
            SetArrowState();
            Timer_NextMove = new DispatcherTimer();
            Timer_NextMove.Interval = new TimeSpan(0, 0, 0, 0, 50);
            Timer_NextMove.Tick += new EventHandler(NextMove);
            Timer_PreMove = new DispatcherTimer();
            Timer_PreMove.Interval = new TimeSpan(0, 0, 0, 0, 50);
            Timer_PreMove.Tick += new EventHandler(PreMove);
        }

        /// <summary>
        /// Draws the first CountPerPage items of list from the start, without highlighting.
        /// </summary>
        private void DisplayItems(ArrayList list)
        {
            ItemCanvas.Children.Clear();
            int index = 0;
            foreach (ContentData data in list)
            {
                if (index >= CountPerPage) break;
                Thumbnail thumbnail = new Thumbnail(data, main_win);
                thumbnail.MouseLeftButtonUp += new MouseButtonEventHandler(thumbnail_MouseLeftButtonUp);
                Canvas.SetTop(thumbnail, 9);
                // Tiles sit 9 units from the top with a 4-unit gap between them: tile n starts at
                // n * (Width + 4).
                Canvas.SetLeft(thumbnail, index * (thumbnail.Width + 4));
                ItemCanvas.Children.Add(thumbnail);
                index++;
            }
        }

        /// <summary>
        /// Draws one page from FirstIndex on, stopping at CountPerPage tiles or the end of the
        /// list, so the last page may be partly filled. An out-of-range FirstIndex leaves the
        /// canvas empty because it is cleared first.
        /// </summary>
        private void DisplayItems(ArrayList list, int FirstIndex)
        {
            ItemCanvas.Children.Clear();
            int count = list.Count;
            if (FirstIndex < 0 || FirstIndex >= count)
                return;
            int item_index;
            int playlist_index;
            for (item_index = 0, playlist_index = FirstIndex; item_index < CountPerPage && playlist_index < count; item_index++, playlist_index++)
            {
                ContentData data = (ContentData)list[playlist_index];
                Thumbnail thumbnail = new Thumbnail(data, main_win);
                thumbnail.MouseLeftButtonUp += new MouseButtonEventHandler(thumbnail_MouseLeftButtonUp);
                // The tile of the current item gets a different background image and the name
                // style from the skin resources.
                if (CurrentIndex == playlist_index)
                {
                    thumbnail.b_highlight = true;
                    SetImgBinding newbinding = new SetImgBinding("Rows[17][2]", thumbnail.imagebg);
                    thumbnail.lb_name.SetResourceReference(TextBlock.StyleProperty, "textblock_content_name");
                }
                Canvas.SetTop(thumbnail, 9);
                Canvas.SetLeft(thumbnail, item_index * (thumbnail.Width + 4));
                ItemCanvas.Children.Add(thumbnail);
            }
        }

        /// <summary>
        /// A click on a tile of the strip switches the player to that item.
        /// </summary>
        private void thumbnail_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            main_win.contentpopup.UpdateMedia(((Thumbnail)sender).m_Data, true);
        }

        /// <summary>
        /// Fills the canvas to the right for a forward slide; these tiles get no click handler and
        /// no highlight, because the visible canvas is redrawn with DisplayItems once the slide
        /// ends.
        /// </summary>
        private void DisplayNextItems(ArrayList list, int FirstIndex)
        {
            NextCanvas.Children.Clear();
            int count = list.Count;
            if (FirstIndex < 0 || FirstIndex >= count)
                return;
            int item_index;
            int playlist_index;
            for (item_index = 0, playlist_index = FirstIndex; item_index < CountPerPage && playlist_index < count; item_index++, playlist_index++)
            {
                ContentData data = (ContentData)list[playlist_index];
                Thumbnail thumbnail = new Thumbnail(data, main_win);
                Canvas.SetTop(thumbnail, 9);
                Canvas.SetLeft(thumbnail, item_index * (thumbnail.Width + 4));
                NextCanvas.Children.Add(thumbnail);
            }
        }

        /// <summary>
        /// Fills the canvas to the left for a backward slide, with the same layout and the same
        /// limits as DisplayNextItems.
        /// </summary>
        private void DisplayPreItems(ArrayList list, int FirstIndex)
        {
            PreCanvas.Children.Clear();
            int count = list.Count;
            if (FirstIndex < 0 || FirstIndex >= count)
                return;
            int item_index;
            int playlist_index;
            for (item_index = 0, playlist_index = FirstIndex; item_index < CountPerPage && playlist_index < count; item_index++, playlist_index++)
            {
                ContentData data = (ContentData)list[playlist_index];
                Thumbnail thumbnail = new Thumbnail(data, main_win);
                Canvas.SetTop(thumbnail, 9);
                Canvas.SetLeft(thumbnail, item_index * (thumbnail.Width + 4));
                PreCanvas.Children.Add(thumbnail);
            }
        }

        /// <summary>
        /// The SetImgBinding instance is not kept; only the target image and the table path are
        /// passed to it.
        /// </summary>
        private void SetImagePath(Image image, String path)
        {
            SetImgBinding newbinding = new SetImgBinding(path, image);
        }

        /// <summary>
        /// Returns the primary screen size from SystemParameters, in device-independent units.
        /// </summary>
        private Size GetCurrentResolution()
        {
            Size ResSize = new Size()
            {
                Width = SystemParameters.PrimaryScreenWidth,
                Height = SystemParameters.PrimaryScreenHeight
            };
            return ResSize;
        }

        private void SetImage(Image image, double width, double height, String path)
        {
            image.Width = width;
            image.Height = height;
            SetImagePath(image, path);
            image.Visibility = Visibility.Visible;
            image.Stretch = Stretch.Fill;
        }

        /// <summary>
        /// Lays out the whole strip; it must run after Width is set, since every horizontal
        /// position is derived from it.
        /// </summary>
        private void InitWindow()
        {
            // The arrow images come from column 6 of the skin table: rows 0 to 2 are the left
            // arrow when pressed, normal and hovered, and rows 3 to 5 are the same states of the
            // right arrow.
            SetImage(left_arrow, 13, 16, "Rows[1][6]");
            Canvas.SetLeft(left_arrow, 9);
            Canvas.SetTop(left_arrow, 64);
            MainCanvas.Children.Add(left_arrow);
            left_arrow.MouseEnter += new MouseEventHandler(left_arrow_MouseEnter);
            left_arrow.MouseLeave += new MouseEventHandler(left_arrow_MouseLeave);
            left_arrow.MouseLeftButtonDown += new MouseButtonEventHandler(left_arrow_MouseLeftButtonDown);
            left_arrow.MouseLeftButtonUp += new MouseButtonEventHandler(left_arrow_MouseLeftButtonUp);

            SetImage(right_arrow, 13, 16, "Rows[4][6]");
            // The right arrow is 13 wide, so it ends 12 units before the right edge, mirroring the
            // left arrow's margin of 9.
            Canvas.SetLeft(right_arrow, this.Width - 25);
            Canvas.SetTop(right_arrow, 64);
            MainCanvas.Children.Add(right_arrow);
            right_arrow.MouseEnter += new MouseEventHandler(right_arrow_MouseEnter);
            right_arrow.MouseLeave += new MouseEventHandler(right_arrow_MouseLeave);
            right_arrow.MouseLeftButtonDown += new MouseButtonEventHandler(right_arrow_MouseLeftButtonDown);
            right_arrow.MouseLeftButtonUp += new MouseButtonEventHandler(right_arrow_MouseLeftButtonUp);

            // A throwaway Thumbnail is built only to measure the tile width.
            ContentData temp = new ContentData();
            Thumbnail thumbnail = new Thumbnail(temp, main_win);
            ItemWidth = thumbnail.Width;
            // Leaves a 63-unit margin on each side; the +4 accounts for n tiles needing only n - 1
            // gaps. With Width 1920 and tiles 120 wide: (1920 - 126 + 4) / 124 = 14.5, so 14 tiles
            // and an ItemCanvas 14 * 120 + 13 * 4 = 1732 wide.
            CountPerPage = (int)Math.Floor((this.Width - 63 * 2 + 4) / (ItemWidth + 4));
            ItemCanvas = new Canvas();
            ItemCanvas.Height = 144;
            ItemCanvas.Width = ItemWidth * CountPerPage + (CountPerPage - 1) * 4;
            MainCanvas.Children.Add(ItemCanvas);
            Canvas.SetLeft(ItemCanvas, 63);
            Canvas.SetTop(ItemCanvas, 0);

            Color backgroundcolor = Color.FromArgb(255, 0, 3, 4);
            Canvas BackgroundLeft = new Canvas();
            BackgroundLeft.Width = 63;
            BackgroundLeft.Height = 144;
            Canvas.SetLeft(BackgroundLeft, 0);
            Canvas.SetTop(BackgroundLeft, 0);
            MainCanvas.Children.Add(BackgroundLeft);
            // The side panels sit above the item canvases, so a neighbouring page hides behind
            // them until it slides into the strip.
            Panel.SetZIndex(BackgroundLeft, 50);
            BackgroundLeft.Background = new SolidColorBrush(backgroundcolor);

            Canvas BackgroundRight = new Canvas();
            BackgroundRight.Height = 144;
            // Takes up the rest of the width to the right of ItemCanvas; in the example 1920 - 63
            // - 1732 = 125, starting at 1795.
            BackgroundRight.Width = this.Width - BackgroundLeft.Width - ItemCanvas.Width;
            Canvas.SetLeft(BackgroundRight, this.Width - BackgroundRight.Width);
            Canvas.SetTop(BackgroundRight, 0);
            MainCanvas.Children.Add(BackgroundRight);
            Panel.SetZIndex(BackgroundRight, 50);
            BackgroundRight.Background = new SolidColorBrush(backgroundcolor);

            // The arrows are drawn above the side panels.
            Panel.SetZIndex(left_arrow, 100);
            Panel.SetZIndex(right_arrow, 100);

            PreCanvas = new Canvas();
            PreCanvas.Width = ItemCanvas.Width;
            PreCanvas.Height = ItemCanvas.Height;
            // PreCanvas sits just left of the strip, at 63 - 1732 = -1669 in the example, and
            // NextCanvas sits just right of it, at 1795.
            Canvas.SetLeft(PreCanvas, Canvas.GetLeft(ItemCanvas) - PreCanvas.Width);
            Canvas.SetTop(PreCanvas, Canvas.GetTop(ItemCanvas));
            MainCanvas.Children.Add(PreCanvas);

            NextCanvas = new Canvas();
            NextCanvas.Width = ItemCanvas.Width;
            NextCanvas.Height = ItemCanvas.Height;
            Canvas.SetLeft(NextCanvas, Canvas.GetLeft(ItemCanvas) + ItemCanvas.Width);
            Canvas.SetTop(NextCanvas, Canvas.GetTop(ItemCanvas));
            MainCanvas.Children.Add(NextCanvas);

            OriginalLeft_ItemCanvas = Canvas.GetLeft(ItemCanvas);
            OriginalLeft_NextCanvas = Canvas.GetLeft(NextCanvas);
            OriginalLeft_PreCanvas = Canvas.GetLeft(PreCanvas);
        }

        private void left_arrow_MouseEnter(object sender, MouseEventArgs e)
        {
            SetImagePath((Image)sender, "Rows[2][6]");
        }

        private void left_arrow_MouseLeave(object sender, MouseEventArgs e)
        {
            SetImagePath((Image)sender, "Rows[1][6]");
        }

        private void left_arrow_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            SetImagePath((Image)sender, "Rows[0][6]");
        }

        /// <summary>
        /// Returns to the hover image on release, then moves back one page.
        /// </summary>
        private void left_arrow_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            SetImagePath((Image)sender, "Rows[2][6]");
            // The arrow stays disabled until the page change completes, either below or at the end
            // of PreMove; when no page change starts (first page, or a next-page slide is
            // running) it is enabled again at once.
            left_arrow.IsEnabled = false;
            var WEIScore = common.GetWEIScore();
            // CurrentPage is 1-based, so the start of the previous page is CountPerPage *
            // (CurrentPage - 2). On page 3 with 9 per page, that is item 9. On page 1 the result
            // is negative, and no page change happens.
            int FirstIndex = CountPerPage * (CurrentPage - 2);
            // The first check enables the arrow again when no page change will start; the second
            // starts one only if no forward slide is running, since both slides move ItemCanvas.
            if (FirstIndex < 0 || Timer_NextMove.IsEnabled)
                left_arrow.IsEnabled = true;
            if (FirstIndex >= 0 && !Timer_NextMove.IsEnabled)
            {
                // A WEI score above 2 selects the animated slide; otherwise the previous page is
                // drawn at once.
                if (WEIScore > 2)
                {
                    PreCanvas.Visibility = System.Windows.Visibility.Visible;
                    DisplayPreItems(CurrentPlayList, FirstIndex);
                    Timer_PreMove.Start();                    
                }
                else
                {
                    DisplayItems(CurrentPlayList, FirstIndex);
                    CurrentPage--;
                    SetArrowState();
                    left_arrow.IsEnabled = true;
                }
            }         
        }

        private void right_arrow_MouseEnter(object sender, MouseEventArgs e)
        {
            SetImagePath((Image)sender, "Rows[5][6]");
        }

        private void right_arrow_MouseLeave(object sender, MouseEventArgs e)
        {
            SetImagePath((Image)sender, "Rows[4][6]");
        }

        private void right_arrow_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            SetImagePath((Image)sender, "Rows[3][6]");
        }

        /// <summary>
        /// Moves forward one page; FirstIndex is the first item of the next page, for example 9 * 2
        /// = 18 on page 2.
        /// </summary>
        private void right_arrow_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            SetImagePath((Image)sender, "Rows[5][6]");
            // Disabled until NextMove or the instant branch finishes, so clicks cannot stack up
            // slides; when no page change starts (last page, or a previous-page slide is running)
            // it is enabled again at once.
            right_arrow.IsEnabled = false;
            var WEIScore = common.GetWEIScore();
            int FirstIndex = CountPerPage * CurrentPage;
            if (FirstIndex >= CurrentPlayList.Count || Timer_PreMove.IsEnabled)
                right_arrow.IsEnabled = true;
            if (FirstIndex < CurrentPlayList.Count && !Timer_PreMove.IsEnabled)
            {
                // The same score test as the left arrow picks between the slide and an immediate
                // redraw.
                if (WEIScore > 2)
                {
                    NextCanvas.Visibility = System.Windows.Visibility.Visible;
                    DisplayNextItems(CurrentPlayList, FirstIndex);
                    Timer_NextMove.Start();                    
                }
                else
                {
                    DisplayItems(CurrentPlayList, FirstIndex);
                    CurrentPage++;
                    SetArrowState();
                    right_arrow.IsEnabled = true;
                }
            }          
        }

        /// <summary>
        /// Timer tick for a forward slide: moves ItemCanvas and NextCanvas 100 units left until
        /// NextCanvas reaches the strip's left edge. In the example NextCanvas starts at 1795, so
        /// after 18 moves it is at -5 and the 19th tick ends the slide, about a second in all.
        /// </summary>
        private void NextMove(object source, EventArgs e)
        {
            if (Canvas.GetLeft(NextCanvas) > OriginalLeft_ItemCanvas)
            {
                Canvas.SetLeft(ItemCanvas, Canvas.GetLeft(ItemCanvas) - 100);
                Canvas.SetLeft(NextCanvas, Canvas.GetLeft(NextCanvas) - 100);
            }
            else
            {
                // CurrentPage still holds the old page during the slide, so this recomputes the
                // same FirstIndex the click used. The new page is drawn on ItemCanvas and that
                // canvas is moved back, so its last position (up to 100 units past the target)
                // does not show.
                Timer_NextMove.Stop();
                int FirstIndex = CountPerPage * CurrentPage;
                if (FirstIndex < CurrentPlayList.Count)
                {
                    DisplayItems(CurrentPlayList, FirstIndex);
                    Canvas.SetLeft(ItemCanvas, OriginalLeft_ItemCanvas);
                    NextCanvas.Visibility = System.Windows.Visibility.Collapsed;
                    Canvas.SetLeft(NextCanvas, OriginalLeft_NextCanvas);
                    CurrentPage++;
                    SetArrowState();
                    right_arrow.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Timer tick for a backward slide, mirroring NextMove: PreCanvas starts at -1669 in the
        /// example and moves 100 units right per tick until it is at or beyond the strip's left
        /// edge.
        /// </summary>
        private void PreMove(object source, EventArgs e)
        {
            if (Canvas.GetLeft(PreCanvas) < OriginalLeft_ItemCanvas)
            {
                Canvas.SetLeft(ItemCanvas, Canvas.GetLeft(ItemCanvas) + 100);
                Canvas.SetLeft(PreCanvas, Canvas.GetLeft(PreCanvas) + 100);
            }
            else
            {
                Timer_PreMove.Stop();
                // As in NextMove, CurrentPage is not yet decremented, so this is the start of the
                // page before the current one.
                int FirstIndex = CountPerPage * (CurrentPage - 2);
                if (FirstIndex >= 0)
                {
                    DisplayItems(CurrentPlayList, FirstIndex);
                    Canvas.SetLeft(ItemCanvas, OriginalLeft_ItemCanvas);
                    PreCanvas.Visibility = System.Windows.Visibility.Collapsed;
                    Canvas.SetLeft(PreCanvas, OriginalLeft_PreCanvas);
                    CurrentPage--;
                    SetArrowState();
                    left_arrow.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Replaces the list and returns to page 1 with no tile highlighted; CurrentIndex is left
        /// unchanged.
        /// </summary>
        public void RefreshPlayList(ArrayList list)
        {
            CurrentPlayList = list;
            DisplayItems(CurrentPlayList);
            CurrentPage = 1;
            SetArrowState();
        }

        private void Win_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close request is cancelled, so this window instance, with its canvases and
            // timers, stays in existence.
            e.Cancel = true;
        }
    }
}
