/*
 * Runs a small player panel docked at the bottom of the screen, with a header strip, cover
 * picture, title, play and stop buttons, a progress bar, a volume bar and an ItemDisplay list
 * below them, all built in code on MainCanvas. Callers load it through SetMedia or one of the two
 * SetExternalMedia overloads. These rebuild PlayList (and, for ContentData input, the parallel
 * PlayList_ContentData), then call UpdateUI, which resizes and repositions the window and replaces
 * the ItemDisplay that owns the media player every transport handler uses. Clicking the arrow or
 * header starts Timer_ChangeWinMode, which slides the window between a 75-pixel strip and full
 * height. Volume drags go through a global MouseHook and progress drags through window mouse
 * events; both share VibeWindow.player_sound and b_mute. Closing is cancelled until ReleaseWin
 * sets bShouldClose; CloseWin only hides the window and disposes the player.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace fenvania
{
    public partial class BgPlayWindow : Window
    {
        /// <summary>
        /// Row height used by both the window-height and the list-height formulas in UpdateUI; for
        /// 3 items the window is 82 + 81 + 17 = 180 and the list is 8 + 81 + 8 = 97.
        /// </summary>
        private const int itemHeight = 27;

        /// <summary>
        /// Starts collapsed. UpdateUI reads it to choose Top, ChangeWinMode flips it only when a
        /// slide finishes, and InitWindow uses it to pick the first arrow image.
        /// </summary>
        private BgPlayWindow.WinMode CurrentWinMode = BgPlayWindow.WinMode.Hide;
        /// <summary>
        /// The play-button handlers switch on this; loading new media resets it to Stop, and
        /// dragging the progress knob sets Pause and then Play.
        /// </summary>
        public BgPlayWindow.PlayMode CurrentPlayMode = BgPlayWindow.PlayMode.Stop;
        /// <summary>
        /// Set to Sound when the volume knob or track is pressed and reset to None on any mouse up;
        /// mouseHook_MouseMove acts only on Sound.
        /// </summary>
        private BgPlayWindow.HookMode hookmode;
        /// <summary>
        /// A global hook, so a volume drag keeps working after the pointer leaves the window; it
        /// runs from a press on the volume parts until the next mouse up.
        /// </summary>
        private readonly MouseHook mouseHook = new MouseHook();
        private Image Img_Arrow = new Image();
        private Image BackgroudPageImage = new Image();
        private Image Strag = new Image();
        public Image Img_ProcessBarFront = new Image();
        public Image Img_ProcessBar = new Image();
        public Image Img_ProcessBarSlide = new Image();
        public Image SoundButton = new Image();
        private Image SoundStrag = new Image();
        private Image Img_SoundBar = new Image();
        private Image Img_SoundSlide = new Image();
        private TextBlock MediaName = new TextBlock();
        private Image MediaPic = new Image();
        private Image PlayButton = new Image();
        private Image Img_Buffering = new Image();
        /// <summary>
        /// Null until UpdateUI first builds it from a non-empty list; each UpdateUI replaces it,
        /// and its m_MediaPlayer is the player the transport, seek and volume handlers drive.
        /// </summary>
        public ItemDisplay UC_Display;
        /// <summary>
        /// All three timers are created in the constructor with 100 ms intervals; each handler
        /// stops its own timer when its work is done.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer Timer_ChangeWinMode;
        private System.Windows.Threading.DispatcherTimer Timer_Buffering;
        private System.Windows.Threading.DispatcherTimer Timer_ShowUI;
        /// <summary>
        /// Holds PlayItem entries whose index is their position among the kept items, not in the
        /// caller's input list.
        /// </summary>
        private ArrayList PlayList = new ArrayList();
        /// <summary>
        /// ContentData entries in the same order as PlayList; only SetMedia and the ContentData
        /// overload of SetExternalMedia add to it.
        /// </summary>
        private ArrayList PlayList_ContentData = new ArrayList();
        /// <summary>
        /// Win_Closing cancels every close until ReleaseWin sets this.
        /// </summary>
        private bool bShouldClose;
        private MainWindow VibeWindow;
        /// <summary>
        /// Position within the rebuilt PlayList, handed to ItemDisplay.SetCurrentIndex by
        /// UpdateUI(false).
        /// </summary>
        private int CurrentIndex;
        /// <summary>
        /// CloseWin sets this to false when it hides the window.
        /// </summary>
        public bool b_IsVisible = true;
        public bool bInitEnd = false;
        /// <summary>
        /// The four pressed flags make each release handler act only when the left press also
        /// started on that control, because MouseLeftButtonUp on an image fires only when the
        /// pointer is released over it.
        /// </summary>
        private bool bPlayDown = false;
        private bool bStopDown = false;
        private bool bSoundDown = false;
        private bool bArrowDown = false;
        /// <summary>
        /// Mirrors PlayButton.IsEnabled; both SetPlayButton overloads set the two together.
        /// </summary>
        public bool m_bCanPause = true;
        /// <summary>
        /// When true, the play button is disabled and dimmed, and the leave and release handlers
        /// keep its image unchanged in Pause and Stop.
        /// </summary>
        public bool bRadio = false;
        /// <summary>
        /// PlayType kind of the loaded media; UpdateUI and ShowUI compare it with
        /// MimeType.WMPAUDIOBOOK to pick the ItemDisplay constructor and to skip syncing the play
        /// button and backplayer_state.
        /// </summary>
        public int musickind = 0;
        #region Public functions

        /// <summary>
        /// Replaces the list reference without copying it or refreshing the UI, so later changes by
        /// the caller show up in PlayList.
        /// </summary>
        public void SetList(ArrayList list)
        {
            this.PlayList = list;
        }

        /// <summary>
        /// Builds the list from ContentData entries, creating and checking a PlayerManager only
        /// where one is missing. Entries with an empty Uri are skipped and index counts only kept
        /// entries, so currentindex names a position in the rebuilt list: for three inputs whose
        /// second has an empty Uri, kept positions 0 and 1 are inputs 0 and 2. UpdateUI(false) then
        /// rebuilds the display, and Timer_ShowUI shows the window on its next tick.
        /// </summary>
        public void SetExternalMedia(ArrayList list, int currentindex)
        {
            this.Width = 330;
            this.Height = 100;
            this.PlayList.Clear();
            this.PlayList_ContentData.Clear();
            // Resets the play button image to the same skin row the constructor uses and the mode
            // to Stop, so no state from the previous media carries over.
            this.SetPlayButtonPic("Rows[5][20]");
            this.CurrentPlayMode = PlayMode.Stop;
            // A kind 7 left by the file-path overload would drop this list's content data.
            this.musickind = 0;
            int index = 0;
            this.CurrentIndex = currentindex;
            foreach (ContentData data in list)
            {
                // Reuses an existing PlayerManager, so Check runs only on entries that had none.
                if (data.pm == null)
                {
                    data.pm = new PlayerManager(data, this.VibeWindow);
                    data.pm.Check();
                }
                PlayType playtype = data.pm.getPlayType();
                ItemData data2 = new ItemData();
                data2.CoverPicURI1 = data.CoverPicURI1;
                data2.Name = data.Name;
                data2.PremiumURI = playtype.Uri;
                // Only an empty Uri is rejected here; the "FileNotExist" marker stays in the list
                // and UpdateMediaInfo later appends CommonString.strFileNotExist to its name.
                if (!data2.PremiumURI.Equals(""))
                {
                    PlayItem item = new PlayItem();
                    item.data = data2;
                    item.index = index;
                    if (data.MainCategoryID.ToLower().Equals("radio"))
                        item.b_radio = true;
                    this.PlayList.Add(item);
                    this.PlayList_ContentData.Add(data);
                    // Radio mode is decided by the kept item at currentindex; if that input was
                    // skipped, no kept item matches and bRadio keeps its previous value.
                    if (index == currentindex)
                    {
                        if (data.MainCategoryID.ToLower().Equals("radio"))
                        {
                            this.bRadio = true;
                            this.SetPlayButton(false);
                        }
                        else
                            this.bRadio = false;
                    }
                    index++;
                }
            }
            this.UpdateUI(false);
            // ShowUI shows the window on the first tick, about 100 ms later, and stops the timer.
            this.Timer_ShowUI.Start();
        }

        /// <summary>
        /// Loads a list of file-path strings. Every item shares m_data's cover, takes its name from
        /// the file name and gets musickind from m_data's PlayType, which must be set before
        /// UpdateUI so UpdateUI picks the ItemDisplay constructor without content data. m_data.pm
        /// must already exist.
        /// </summary>
        public void SetExternalMedia(ArrayList list, int currentindex, ContentData m_data)
        {
            this.Width = 330;
            this.Height = 100;
            // Only PlayList is cleared here; PlayList_ContentData keeps whatever earlier calls put
            // in it.
            this.PlayList.Clear();
            this.SetPlayButtonPic("Rows[5][20]");
            this.CurrentPlayMode = PlayMode.Stop;
            int index = 0;
            this.CurrentIndex = currentindex;
            PlayType playtype = m_data.pm.getPlayType();
            this.musickind = playtype.Kind;
            foreach (string temp in list)
            {
                ItemData data2 = new ItemData();
                data2.CoverPicURI1 = m_data.CoverPicURI1;
                data2.Name =GetMusicName(temp);
                data2.PremiumURI = SetMusicPath(temp);
                // SetMusicPath returns either an existing path or the "FileNotExist" marker, so
                // every string becomes an item and missing files appear marked in the list.
                if (!data2.PremiumURI.Equals(""))
                {
                    PlayItem item = new PlayItem();
                    item.data = data2;
                    item.index = index;
                    item.b_radio = false;
                    this.PlayList.Add(item);
                    index++;
                }
            }
            this.UpdateUI(false);
            this.Timer_ShowUI.Start();
        }

        /// <summary>
        /// Returns the path unchanged when the file exists and the marker "FileNotExist" otherwise;
        /// an empty string also gets the marker because File.Exists is false for it.
        /// </summary>
        private string SetMusicPath(string musicpath)
        {
            if (!File.Exists(musicpath))
                musicpath = "FileNotExist";

            return musicpath;
        }

        /// <summary>
        /// Takes the text after the last backslash and cuts it at the first ".mp3".
        /// "C:\Music\song.mp3" gives "song"; without a backslash, LastIndexOf returns -1 and
        /// Substring(0) keeps the whole string. The match is case-sensitive, so "song.MP3" keeps
        /// its extension.
        /// </summary>
        private string GetMusicName(string path)
        {
            string name = "";
            int pos = path.LastIndexOf("\\");
            name = path.Substring(pos + 1);
            pos = name.IndexOf(".mp3");
            if (pos >= 0)
                name = name.Substring(0, pos);

            return name;
        }

        /// <summary>
        /// Returns false only when the string is empty once CR and LF are removed; any other
        /// non-null string counts as available.
        /// </summary>
        private bool UrlAvailable(string url)
        {
            bool bResult = true;
            string urlcopy = String.Empty;

            urlcopy = url.Replace("\r", "");
            urlcopy = urlcopy.Replace("\n", "");

            if (urlcopy.Equals(String.Empty))
            {
                return false;
            }

            return bResult;
        }

        /// <summary>
        /// Loads one ContentData item, whose pm must already be set. Unlike SetExternalMedia, it
        /// also rejects the "FileNotExist" marker; then PlayList stays empty, UpdateUI is not
        /// called, and the window keeps its height and its previous ItemDisplay. musickind is left
        /// as it was.
        /// </summary>
        public void SetMedia(ContentData data)
        {
            this.Width = 330;
            this.Height = 100;
            this.PlayList.Clear();
            this.PlayList_ContentData.Clear();
            this.SetPlayButtonPic("Rows[5][20]");
            this.CurrentPlayMode = PlayMode.Stop;
            // Radio mode is applied before the URI check, so the play button is disabled even when
            // the item is then rejected.
            if (data.MainCategoryID.ToLower().Equals("radio"))
            {
                this.bRadio = true;
                this.SetPlayButton(false);
            }
            else
                this.bRadio = false;
            PlayType playtype = data.pm.getPlayType();
            ItemData data2 = new ItemData();
            data2.CoverPicURI1 = data.CoverPicURI1;
            data2.Name = data.Name;
            data2.PremiumURI = playtype.Uri;
            if (!data2.PremiumURI.Equals("") && !data2.PremiumURI.Equals("FileNotExist"))
            {
                PlayItem item = new PlayItem();
                item.data = data2;
                item.index = 0;
                if (data.MainCategoryID.ToLower().Equals("radio"))
                    item.b_radio = true;
                this.PlayList.Add(item);
                this.PlayList_ContentData.Add(data);
                this.UpdateUI();
                // The buffering animation starts here. ItemDisplay stops it through
                // DisplayBuffering(false) once the media is open.
                this.DisplayBuffering(true);
            }
        }

        /// <summary>
        /// Shows or hides the moving buffering image together with its timer; hiding stops the
        /// timer but leaves the image's Left wherever the animation had it.
        /// </summary>
        public void DisplayBuffering(bool bDisplay)
        {
            if (bDisplay)
            {
                this.Img_Buffering.Visibility = Visibility.Visible;
                this.Timer_Buffering.Start();
            }
            else
            {
                this.Img_Buffering.Visibility = Visibility.Hidden;
                this.Timer_Buffering.Stop();
            }
        }

        #endregion

        #region Private function

        /// <summary>
        /// With true it defers to the parameterless overload. The false path serves
        /// SetExternalMedia: it sizes the window the same way, gives the outgoing ItemDisplay
        /// BriveriaPlayerWindow's player before dropping it, uses SetCurrentIndex rather than
        /// ChangeMedia, and, unless the media is an audiobook, copies the enabled state of the main
        /// control bar's play button.
        /// </summary>
        private void UpdateUI(bool bPlayer)
        {
            if (bPlayer)
            {
                this.UpdateUI();
            }
            else
            {
                #region Calculate the format of window

                int itemNumber = this.PlayList.Count;
                int WindowsHeight = 75;

                // Nine or more items cap the window at 369 + 27 = 396; one to eight give 82 + 27n
                // + 17, e.g. 315 for eight; an empty list leaves the 75-pixel strip.
                if (itemNumber >= 9)
                {
                    WindowsHeight = 369 + itemHeight;
                }
                else if (itemNumber > 0)
                {
                    WindowsHeight = 82 + itemHeight * itemNumber + 8 + 9;
                }

                #region Calculate if the window exceed the screen

                // Top is worked out in device pixels from cur_resolution and then divided by dpi_y
                // to get window units; a collapsed window shows only its bottom 75 pixels. At a
                // height of 1080, dpi_y 1.25 and an expanded height of 180, Top = (1080 - 180) /
                // 1.25 = 720.
                Size size = this.VibeWindow.cur_resolution;

                this.Height = WindowsHeight;
                if (CurrentWinMode == WinMode.Hide)
                    this.Top = size.Height - 75;
                else
                    this.Top = size.Height - this.Height;
                DPI dpi = common.GetCurrentDPI();
                this.Top = this.Top / dpi.dpi_y;

                #endregion

                // The background starts below the 11-pixel header strip, so it is 11 pixels
                // shorter than the window.
                this.BackgroudPageImage.Height = WindowsHeight - 11;
                #endregion
                int height = 0;
                if (itemNumber > 0)
                {
                    #region Calculate list height
                    // Under nine items the list is 8 + 27n + 8, e.g. 232 for eight; from nine
                    // items on it stays at 313.
                    if (itemNumber < 9)
                        height = (8 + itemHeight * itemNumber + 8);
                    else
                        height = 313;

                    // The old display's progress timer is stopped and the display removed before
                    // the new one is added, so only one list sits on the canvas and only one timer
                    // updates the bar.
                    if (UC_Display != null)
                    {
                        UC_Display.Timer_SetProcess.Stop();
                        UC_Display.m_MediaPlayer = VibeWindow.BriveriaPlayerWindow.m_MediaPlayer;
                        this.MainCanvas.Children.Remove(UC_Display);
                    }
                    // Audiobook lists are built from path strings, so their display gets no
                    // content-data list.
                    if(this.musickind == MimeType.WMPAUDIOBOOK)
                    {
                       UC_Display = new ItemDisplay(this, 301d, height, this.PlayList, VibeWindow); 
                    }else
                    {
                    UC_Display = new ItemDisplay(this, 301d, height, this.PlayList, this.PlayList_ContentData, VibeWindow);
                    }
                    this.MainCanvas.Children.Add(UC_Display);
                    // The list is placed at (10, 74), directly under the strip holding the
                    // controls.
                    Canvas.SetLeft(UC_Display, 10d);
                    Canvas.SetTop(UC_Display, 74d);
                    UC_Display.SetCurrentIndex(CurrentIndex);
                    UC_Display.UpdataList();
                    // Redraws the volume bar from the shared volume so it matches the main window.
                    this.SetSound((int)VibeWindow.player_sound);

                    if(this.musickind != MimeType.WMPAUDIOBOOK)
                    {
                        this.SetPlayButton(this.VibeWindow.BriveriaPlayerWindow.m_CtrlBar.GetPlayButtonEnabled());
                    }
                    
                    #endregion
                }
            }
        }

        /// <summary>
        /// Used by SetMedia. Compared with the false branch of UpdateUI(bool), it hands no player
        /// to the outgoing display, always passes the content data, calls ChangeMedia instead of
        /// SetCurrentIndex and leaves the play button's enabled state alone.
        /// </summary>
        private void UpdateUI()
        {
            #region Calculate the format of window

            int itemNumber = this.PlayList.Count;
            int WindowsHeight = 75;

            if (itemNumber >= 9)
            {
                WindowsHeight = 369 + itemHeight;
            }
            else if (itemNumber > 0)
            {
                WindowsHeight = 82 + itemHeight * itemNumber + 8 + 9;
            }

            #region Calculate if the window exceed the screen

            Size size = this.VibeWindow.cur_resolution;

            this.Height = WindowsHeight;

            if (CurrentWinMode == WinMode.Hide)
                this.Top = size.Height - 75;
            else
                this.Top = size.Height - this.Height;
            DPI dpi = common.GetCurrentDPI();
            this.Top = this.Top / dpi.dpi_y;

            #endregion

            this.BackgroudPageImage.Height = WindowsHeight - 11;
            #endregion
            int height = 0;
            if (itemNumber > 0)
            {
                #region Calculate list height
                if (itemNumber < 9)
                    height = (8 + itemHeight * itemNumber + 8);
                else
                    height = 313;

                if (UC_Display != null)
                {
                    UC_Display.Timer_SetProcess.Stop();
                    this.MainCanvas.Children.Remove(UC_Display);
                }
                UC_Display = new ItemDisplay(this, 301d, height,this.PlayList, this.PlayList_ContentData, VibeWindow);
                this.MainCanvas.Children.Add(UC_Display);
                Canvas.SetLeft(UC_Display, 10d);
                Canvas.SetTop(UC_Display, 74d);
                UC_Display.ChangeMedia();
                UC_Display.UpdataList();

                this.SetSound((int)VibeWindow.player_sound);
                #endregion
            }
        }

        /// <summary>
        /// Loads a skin: the DataTable becomes DataContext, which the "Rows[r][c]" paths given to
        /// SetImgBinding bind against, and Dictionary.xaml in the skin folder replaces the whole
        /// Resources dictionary. The Uri is built as absolute, so CommonStringPath.commonpath must
        /// be an absolute path.
        /// </summary>
        private void main_win_ChangeSkin(string foldername)
        {
            DataTable skin = new DataTable();
            if (foldername == @"skin\default\")
            {
                skin = GetSkin.GetDefaultSkin();
            }
            else
            {
                skin = GetSkin.GetSpecialSkin(foldername);
                this.DataContext = null;
            }
            this.DataContext = skin;
            string newUrl = CommonStringPath.commonpath + foldername + @"\Dictionary.xaml";
            Uri uri = new Uri(newUrl, UriKind.Absolute);
            ResourceDictionary dictionary = new ResourceDictionary();
            dictionary.Source = uri;
            this.Resources = dictionary;
        }

        /// <summary>
        /// Sizes the image, binds its source through SetImgBinding, which is created only for that
        /// effect, and makes it visible. Because of that last step, callers that want a hidden part
        /// set Visibility after calling it, as InitWindow does for the progress and buffering
        /// images.
        /// </summary>
        private void SetImage(Image image, double width, double height, string path)
        {
            image.Width = width;
            image.Height = height;
            new SetImgBinding(path, image);
            image.Visibility = Visibility.Visible;
            image.Stretch = Stretch.Fill;
        }

        /// <summary>
        /// The skin is loaded before InitWindow so DataContext already holds the table when the
        /// images are bound.
        /// </summary>
        public BgPlayWindow(MainWindow win)
        {
            InitializeComponent();
            this.VibeWindow = win;
            main_win_ChangeSkin(@"skin\default\");
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            DPI dpi = common.GetCurrentDPI();
            this.Width = 330;
            this.Height = 100;
            this.Left = 50 / dpi.dpi_x;
            this.Top = 300d;
            // MainCanvas is scaled by 1/dpi, so canvas coordinates are device pixels; that is why
            // the mouse handlers multiply window positions by dpi before comparing them with
            // Canvas.Left values.
            this.MainCanvas.RenderTransform = new ScaleTransform(1d / dpi.dpi_x, 1d / dpi.dpi_y, 0d, 0d);

            this.InitWindow();

            // Each slide tick moves the window 50 device pixels, so a full slide of 321 pixels
            // takes about seven ticks.
            this.Timer_ChangeWinMode = new System.Windows.Threading.DispatcherTimer();
            Timer_ChangeWinMode.Interval = new TimeSpan(0, 0, 0, 0, 100);
            Timer_ChangeWinMode.Tick += ChangeWinMode;

            // The hook handlers serve volume drags; the window's MouseMove and MouseUp serve
            // progress-knob drags.
            mouseHook.MouseUp += new System.Windows.Forms.MouseEventHandler(mouseHook_MouseUp);
            mouseHook.MouseMove += new System.Windows.Forms.MouseEventHandler(mouseHook_MouseMove);
            this.MouseMove += new MouseEventHandler(process_MouseMove);
            this.MouseUp += new MouseButtonEventHandler(process_MouseUp);
            this.Timer_Buffering = new System.Windows.Threading.DispatcherTimer();
            Timer_Buffering.Interval = new TimeSpan(0, 0, 0, 0, 100);
            Timer_Buffering.Tick += Buffering;

            this.Timer_ShowUI = new System.Windows.Threading.DispatcherTimer();
            Timer_ShowUI.Interval = new TimeSpan(0, 0, 0, 0, 100);
            Timer_ShowUI.Tick += new EventHandler(ShowUI);               
        }
        #endregion

        /// <summary>
        /// Shows the window once per Timer_ShowUI start and keeps it minimized while the main
        /// window is. Except for audiobooks, it then sets the main player window's backplayer_state
        /// to 2.
        /// </summary>
        private void ShowUI(object sender, EventArgs e) 
        {
            this.Show();
            if (VibeWindow.WindowState == WindowState.Minimized)
            {
                this.WindowState = WindowState.Minimized;
            }

            Timer_ShowUI.Stop();

            if (this.musickind != MimeType.WMPAUDIOBOOK)
            {
                VibeWindow.BriveriaPlayerWindow.backplayer_state = 2;
            }
        }
        
        #region Timer tick events
        /// <summary>
        /// Moves the buffering image right by 1 pixel per 100 ms tick and jumps back from 133 to
        /// 128, so it cycles through 128 to 132 every half second.
        /// </summary>
        private void Buffering(object sender, EventArgs e)
        {
            Canvas.SetLeft(this.Img_Buffering, Canvas.GetLeft(this.Img_Buffering) + 1);
            if (Canvas.GetLeft(this.Img_Buffering) == 133)
                Canvas.SetLeft(this.Img_Buffering, 128);
        }

        /// <summary>
        /// Each tick moves Top 50 device pixels toward the target: screen height minus window
        /// height when expanding, screen height minus 75 when collapsing. The mode flips only on
        /// the tick after the target is reached. With a height of 1080, a 180-pixel window and dpi
        /// 1, Top goes 1005, 955, 905, 900 (clamped), and the next tick sets the arrow, stops the
        /// timer and marks Expand.
        /// </summary>
        private void ChangeWinMode(object source, System.EventArgs e)
        {
            Size size = this.VibeWindow.cur_resolution;
            DPI dpi = common.GetCurrentDPI();
            if (CurrentWinMode == WinMode.Hide)
            {
                double maxtop = (size.Height - this.Height) / dpi.dpi_y;
                if (this.Top > maxtop)
                {
                    double temp = this.Top - 50 / dpi.dpi_y;
                    if (temp > maxtop)
                        this.Top = temp;
                    else
                        this.Top = maxtop;
                }
                else
                {
                    this.SetImage(this.Img_Arrow, 16, 13, "Rows[3][15]");
                    this.Top = maxtop;
                    Timer_ChangeWinMode.Stop();
                    CurrentWinMode = WinMode.Expand;
                }
            }
            else
            {
                if (CurrentWinMode == WinMode.Expand)
                {
                    double maxtop = (size.Height - 75) / dpi.dpi_y;
                    if (this.Top < maxtop)
                    {
                        double temp = this.Top + 50 / dpi.dpi_y;
                        if (temp < maxtop)
                            this.Top = temp;
                        else
                            this.Top = maxtop;
                    }
                    else
                    {
                        this.SetImage(this.Img_Arrow, 16, 13, "Rows[2][15]");
                        this.Top = maxtop;
                        Timer_ChangeWinMode.Stop();
                        CurrentWinMode = WinMode.Hide;
                    }
                }
            }
        }
        #endregion

        #region UI initial
        /// <summary>
        /// Builds every control in code; later additions draw over earlier ones. The 330×11 header
        /// uses the arrow's handlers, so clicking it also slides the window.
        /// </summary>
        private void InitWindow()
        {

            #region Close button
            Image Img_Close = new Image();
            this.SetImage(Img_Close, 330, 11, "Rows[2][20]");
            this.MainCanvas.Children.Add(Img_Close);
            Img_Close.MouseEnter += new MouseEventHandler(Img_Arrow_MouseEnter);
            Img_Close.MouseLeave += new MouseEventHandler(Img_Arrow_MouseLeave);
            Img_Close.MouseLeftButtonDown += new MouseButtonEventHandler(Img_Arrow_MouseLeftButtonDown);
            Img_Close.MouseLeftButtonUp += new MouseButtonEventHandler(Img_Arrow_MouseLeftButtonUp);
            #endregion

            #region Background page
            // The background sits just below the header at Top 11; UpdateUI changes its height
            // later.
            this.SetImage(this.BackgroudPageImage, 330, 64, "Rows[3][20]");
            this.MainCanvas.Children.Add(BackgroudPageImage);
            Canvas.SetTop(BackgroudPageImage, 11);
            #endregion

            #region Arrow button
            if (this.CurrentWinMode == WinMode.Hide)
                this.SetImage(Img_Arrow, 16, 13, "Rows[2][15]");
            else
                this.SetImage(Img_Arrow, 16, 13, "Rows[3][15]");
            this.MainCanvas.Children.Add(Img_Arrow);
            Canvas.SetLeft(Img_Arrow, 149);
            Canvas.SetTop(Img_Arrow, 4);
            Img_Arrow.MouseEnter += new MouseEventHandler(Img_Arrow_MouseEnter);
            Img_Arrow.MouseLeave += new MouseEventHandler(Img_Arrow_MouseLeave);
            Img_Arrow.MouseLeftButtonDown += new MouseButtonEventHandler(Img_Arrow_MouseLeftButtonDown);
            Img_Arrow.MouseLeftButtonUp += new MouseButtonEventHandler(Img_Arrow_MouseLeftButtonUp);
            #endregion

            #region Song name
            // The title is trimmed at a word boundary with an ellipsis when it is wider than 210
            // pixels.
            Canvas.SetLeft(this.MediaName, 67);
            Canvas.SetTop(this.MediaName, 24);
            this.MediaName.Width = 210;
            this.MediaName.Height = 20;
            this.MediaName.Foreground = Brushes.White;
            this.MediaName.FontFamily = new FontFamily("Segoe UI");
            this.MediaName.FontSize = 12d;
            this.MediaName.TextTrimming = TextTrimming.WordEllipsis;
            this.MainCanvas.Children.Add(this.MediaName);
            #endregion

            #region Song picture
            this.MediaPic.Width = 47;
            this.MediaPic.Height = 47;
            Canvas.SetLeft(this.MediaPic, 10);
            Canvas.SetTop(this.MediaPic, 18);
            this.MediaPic.Stretch = Stretch.Fill;
            this.MainCanvas.Children.Add(this.MediaPic);
            #endregion

            #region Play button
            this.SetImage(this.PlayButton, 24, 24, "Rows[5][20]");
            this.MainCanvas.Children.Add(this.PlayButton);
            Canvas.SetLeft(this.PlayButton, 65);
            Canvas.SetTop(this.PlayButton, 43);
            this.PlayButton.MouseEnter += new MouseEventHandler(this.PlayButton_MouseEnter);
            this.PlayButton.MouseLeave += new MouseEventHandler(this.PlayButton_MouseLeave);
            this.PlayButton.MouseLeftButtonDown += new MouseButtonEventHandler(this.PlayButton_MouseLeftButtonDown);
            this.PlayButton.MouseLeftButtonUp += new MouseButtonEventHandler(this.PlayButton_MouseLeftButtonUp);
            #endregion

            #region Stop button
            Image Img_Stop = new Image();
            this.SetImage(Img_Stop, 24, 24, "Rows[10][20]");
            this.MainCanvas.Children.Add(Img_Stop);
            Canvas.SetLeft(Img_Stop, 94);
            Canvas.SetTop(Img_Stop, 43);
            Img_Stop.MouseEnter += new MouseEventHandler(this.StopButton_MouseEnter);
            Img_Stop.MouseLeave += new MouseEventHandler(this.StopButton_MouseLeave);
            Img_Stop.MouseLeftButtonDown += new MouseButtonEventHandler(this.StopButton_MouseLeftButtonDown);
            Img_Stop.MouseLeftButtonUp += new MouseButtonEventHandler(this.StopButton_MouseLeftButtonUp);
            #endregion

            #region Song process

            #region Add strag image
            // The progress track spans x 126 to 227. The 5-pixel cap sits at 127, the bar starts
            // at 132 and the 9-pixel knob moves along it; all three stay hidden until SetProcess
            // receives a value above zero.
            this.SetImage(this.Strag, 101, 14, "Rows[18][20]");
            this.MainCanvas.Children.Add(Strag);
            Canvas.SetLeft(Strag, 126);
            Canvas.SetTop(Strag, 48);
            Strag.MouseLeftButtonDown += new MouseButtonEventHandler(ClickOnProcessStrag);
            #endregion

            #region Add process cover image
            this.SetImage(this.Img_ProcessBarFront, 5, 14, "Rows[20][20]");
            this.MainCanvas.Children.Add(Img_ProcessBarFront);
            Canvas.SetLeft(Img_ProcessBarFront, 127);
            Canvas.SetTop(Img_ProcessBarFront, 48);
            Img_ProcessBarFront.Visibility = Visibility.Hidden;
            Img_ProcessBarFront.MouseLeftButtonDown += new MouseButtonEventHandler(ClickOnProcessStrag);
            #endregion

            #region Add process bar
            this.SetImage(this.Img_ProcessBar, 15, 14, "Rows[21][20]");
            this.MainCanvas.Children.Add(Img_ProcessBar);
            // The bar's Left comes from the cap's Left and Width, so the cap must be sized first;
            // SetProcess and GetPercent read this Left.
            Canvas.SetLeft(Img_ProcessBar, Canvas.GetLeft(Img_ProcessBarFront) + Img_ProcessBarFront.Width);
            Canvas.SetTop(Img_ProcessBar, 48);
            Img_ProcessBar.Visibility = Visibility.Hidden;
            Img_ProcessBar.MouseLeftButtonDown += new MouseButtonEventHandler(ClickOnProcessStrag);
            #endregion

            #region Add process slide image
            this.SetImage(this.Img_ProcessBarSlide, 9, 14, "Rows[23][20]");
            this.MainCanvas.Children.Add(Img_ProcessBarSlide);
            Canvas.SetLeft(Img_ProcessBarSlide, 131);
            Canvas.SetTop(Img_ProcessBarSlide, 48);
            Img_ProcessBarSlide.Visibility = Visibility.Hidden;
            Img_ProcessBarSlide.MouseLeftButtonDown += new MouseButtonEventHandler(ClicekOnProcessSlide);
            #endregion

            #region Add buffering image
            // The buffering image covers the track area and stays hidden until
            // DisplayBuffering(true).
            this.SetImage(this.Img_Buffering, 92, 12, "Rows[27][20]");
            this.MainCanvas.Children.Add(Img_Buffering);
            Canvas.SetLeft(Img_Buffering, 128);
            Canvas.SetTop(Img_Buffering, 50);
            Img_Buffering.Visibility = Visibility.Hidden;
            #endregion
            #endregion

            #region Add sound control
            // The volume parts mirror the progress parts: track at 265 and 48 wide, cap at 266,
            // bar from 271. Unlike the progress parts they stay visible.
            this.SetImage(this.SoundButton, 24, 24, "Rows[13][20]");
            this.MainCanvas.Children.Add(SoundButton);
            Canvas.SetLeft(SoundButton, 235);
            Canvas.SetTop(SoundButton, 43);
            SoundButton.MouseEnter += new MouseEventHandler(SoundButton_MouseEnter);
            SoundButton.MouseLeave += new MouseEventHandler(SoundButton_MouseLeave);
            SoundButton.MouseLeftButtonDown += new MouseButtonEventHandler(SoundButton_MouseLeftButtonDown);
            SoundButton.MouseLeftButtonUp += new MouseButtonEventHandler(SoundButton_MouseLeftButtonUp);

            #region Add sound strag image
            this.SetImage(this.SoundStrag, 48, 14, "Rows[19][20]");
            this.MainCanvas.Children.Add(SoundStrag);
            Canvas.SetLeft(SoundStrag, 265);
            Canvas.SetTop(SoundStrag, 48);
            SoundStrag.MouseLeftButtonDown += new MouseButtonEventHandler(ClickOnSoundStrag);
            #endregion

            #region Add sound cover image
            // The cap is kept only in this local; only its position feeds the sound bar's Left.
            Image tempImg = new Image();
            this.SetImage(tempImg, 5, 14, "Rows[20][20]");
            this.MainCanvas.Children.Add(tempImg);
            Canvas.SetLeft(tempImg, 266);
            Canvas.SetTop(tempImg, 48);
            tempImg.MouseLeftButtonDown += new MouseButtonEventHandler(ClickOnSoundStrag);
            #endregion

            #region Add sound bar
            this.SetImage(this.Img_SoundBar, 15, 14, "Rows[21][20]");
            this.MainCanvas.Children.Add(this.Img_SoundBar);
            Canvas.SetLeft(this.Img_SoundBar, Canvas.GetLeft(tempImg) + tempImg.Width);
            Canvas.SetTop(this.Img_SoundBar, 48);
            this.Img_SoundBar.MouseLeftButtonDown += new MouseButtonEventHandler(this.ClickOnSoundStrag);
            #endregion

            #region Add sound slide
            this.SetImage(this.Img_SoundSlide, 9, 14, "Rows[23][20]");
            this.MainCanvas.Children.Add(Img_SoundSlide);
            Canvas.SetLeft(Img_SoundSlide, 270);
            Canvas.SetTop(Img_SoundSlide, 48);
            Img_SoundSlide.MouseLeftButtonDown += new MouseButtonEventHandler(SoundSlide_MouseLeftButtonDown);
            #endregion

            #endregion
        }

        /// <summary>
        /// Clamps to 0..100, then bar width = (48 - 3) × s/100 - 6, floored at 0, and knob Left =
        /// bar Left + width - 3, capped at the track end minus 3. For s = 50: 16.5 wide and knob at
        /// 271 + 16.5 - 3 = 284.5; for s = 100: 39 wide and knob at 307; below about 13 the width
        /// is 0 and the knob sits at 268.
        /// </summary>
        public void SetSound(int sound)
        {
            if (sound < 0)
                sound = 0;
            else if (sound > 100)
                sound = 100;

            double barwidth = (SoundStrag.Width - 3) * ((double)sound / 100) - 6;
            barwidth = barwidth > 0 ? barwidth : 0;
            Img_SoundBar.Width = barwidth;
            double left = Canvas.GetLeft(Img_SoundBar) + Img_SoundBar.Width - 3;
            double maxleft = Canvas.GetLeft(SoundStrag) + SoundStrag.Width - 3;
            left = left > maxleft ? maxleft : left;
            Canvas.SetLeft(Img_SoundSlide, left);
        }

        /// <summary>
        /// Same shape on the 101-pixel track: width = 98 × p/100 - 6. For p = 50 the bar is 43 wide
        /// and the knob is at 132 + 43 - 3 = 172; for p = 100 it is 92 wide with the knob at 221. A
        /// value of exactly 0 after clamping hides all three parts.
        /// </summary>
        public void SetProcess(double process)
        {
            if (process < 0)
                process = 0;
            else if (process > 100)
                process = 100;

            if (process == 0)
            {
                this.Img_ProcessBarFront.Visibility = Visibility.Hidden;
                this.Img_ProcessBar.Visibility = Visibility.Hidden;
                this.Img_ProcessBarSlide.Visibility = Visibility.Hidden;
            }
            else
            {
                this.Img_ProcessBarFront.Visibility = Visibility.Visible;
                this.Img_ProcessBar.Visibility = Visibility.Visible;
                this.Img_ProcessBarSlide.Visibility = Visibility.Visible;
            }

            double barwidth = (this.Strag.Width - 3) * ((double)process / 100) - 6;
            barwidth = barwidth > 0 ? barwidth : 0;
            this.Img_ProcessBar.Width = barwidth;
            double left = Canvas.GetLeft(Img_ProcessBar) + Img_ProcessBar.Width - 3;
            double maxleft = Canvas.GetLeft(Strag) + Strag.Width - 3;
            left = left > maxleft ? maxleft : left;
            Canvas.SetLeft(Img_ProcessBarSlide, left);
        }

        #endregion

        #region Set button images
        /// <summary>
        /// These arrow handlers are also wired to the header image, and they always change
        /// Img_Arrow rather than sender, so hovering over the header restyles the arrow.
        /// </summary>
        private void Img_Arrow_MouseEnter(object sender, MouseEventArgs e)
        {
            if (CurrentWinMode == WinMode.Hide)
            {
                SetImage(this.Img_Arrow, 16, 13, "Rows[5][15]");
            }
            else
            {
                SetImage(this.Img_Arrow, 16, 13, "Rows[4][15]");
            }
        }

        private void Img_Arrow_MouseLeave(object sender, MouseEventArgs e)
        {
            if (CurrentWinMode == WinMode.Hide)
            {
                SetImage(this.Img_Arrow, 16, 13, "Rows[2][15]");
            }
            else
            {
                SetImage(this.Img_Arrow, 16, 13, "Rows[3][15]");
            }
        }

        private void Img_Arrow_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            this.bArrowDown = true;
            if (CurrentWinMode == WinMode.Hide)
            {
                SetImage(this.Img_Arrow, 16, 13, "Rows[0][15]");
            }
            else
            {
                SetImage(this.Img_Arrow, 16, 13, "Rows[1][15]");
            }
        }

        /// <summary>
        /// Starts the slide only when the press began on the arrow or header; ChangeWinMode sets
        /// the final arrow image when the slide ends.
        /// </summary>
        private void Img_Arrow_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (this.bArrowDown == false)
                return;
            this.bArrowDown = false;
            if (CurrentWinMode == WinMode.Hide)
            {
                SetImage(this.Img_Arrow, 16, 13, "Rows[5][15]");
            }
            else
            {
                SetImage(this.Img_Arrow, 16, 13, "Rows[4][15]");
            }
            Timer_ChangeWinMode.Start();
        }

        /// <summary>
        /// Pause and Stop share the same hover image; only Play has its own.
        /// </summary>
        private void PlayButton_MouseEnter(object sender, MouseEventArgs e)
        {
            switch (CurrentPlayMode)
            {
                case PlayMode.Play:
                    this.SetImage((Image)sender, 24, 24, "Rows[26][20]");
                    break;
                case PlayMode.Pause:
                    this.SetImage((Image)sender, 24, 24, "Rows[7][20]");
                    break;
                case PlayMode.Stop:
                    this.SetImage((Image)sender, 24, 24, "Rows[7][20]");
                    break;
            }
        }

        /// <summary>
        /// In Pause and Stop a radio item keeps its current image.
        /// </summary>
        private void PlayButton_MouseLeave(object sender, MouseEventArgs e)
        {
            switch (CurrentPlayMode)
            {
                case PlayMode.Play:
                    this.SetImage((Image)sender, 24, 24, "Rows[25][20]");
                    break;
                case PlayMode.Pause:
                    if(bRadio == false)
                        this.SetImage((Image)sender, 24, 24, "Rows[5][20]");
                    break;
                case PlayMode.Stop:
                    if(bRadio == false)
                        this.SetImage((Image)sender, 24, 24, "Rows[5][20]");
                    break;
            }
        }

        private void PlayButton_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            switch (CurrentPlayMode)
            {
                case PlayMode.Play:
                    this.SetImage((Image)sender, 24, 24, "Rows[24][20]");
                    break;
                case PlayMode.Pause:
                    this.SetImage((Image)sender, 24, 24, "Rows[4][20]");
                    break;
                case PlayMode.Stop:
                    this.SetImage((Image)sender, 24, 24, "Rows[4][20]");
                    break;
            }
            bPlayDown = true;
        }

        /// <summary>
        /// Play pauses and Pause or Stop plays, both through UC_Display's player, so UpdateUI must
        /// have built a display first.
        /// </summary>
        private void PlayButton_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (bPlayDown == false)
                return;
            bPlayDown = false;
            switch (this.CurrentPlayMode)
            {
                case PlayMode.Play:
                    this.CurrentPlayMode = PlayMode.Pause;
                    this.SetImage((Image)sender, 24, 24, "Rows[5][20]");
                    this.UC_Display.m_MediaPlayer.Ctlcontrols.pause();
                    break;
                case PlayMode.Pause:
                    this.CurrentPlayMode = PlayMode.Play;
                    if(bRadio == false)
                        this.SetImage((Image)sender, 24, 24, "Rows[25][20]");
                    this.UC_Display.m_MediaPlayer.Ctlcontrols.play();
                    break;
                case PlayMode.Stop:
                    this.CurrentPlayMode = PlayMode.Play;
                    if(bRadio == false)
                        this.SetImage((Image)sender, 24, 24, "Rows[25][20]");
                    this.UC_Display.m_MediaPlayer.Ctlcontrols.play();
                    break;
            }
        }

        private void StopButton_MouseEnter(object sender, MouseEventArgs e)
        {
            this.SetImage((Image)sender, 24, 24, "Rows[11][20]");
        }

        private void StopButton_MouseLeave(object sender, MouseEventArgs e)
        {
            this.SetImage((Image)sender, 24, 24, "Rows[10][20]");
        }

        private void StopButton_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            this.SetImage((Image)sender, 24, 24, "Rows[9][20]");
            bStopDown = true;
        }

        /// <summary>
        /// Stop does not call the player's stop; CloseWin hides the window and disposes the player
        /// instead.
        /// </summary>
        private void StopButton_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (bStopDown == false)
                return;
            this.bStopDown = false;
            this.CurrentPlayMode = PlayMode.Stop;
            this.SetImage((Image)sender, 24, 24, "Rows[11][20]");
            this.CloseWin();
        }

        /// <summary>
        /// The sound images follow VibeWindow.b_mute, which this window shares with the main
        /// window.
        /// </summary>
        private void SoundButton_MouseEnter(object sender, MouseEventArgs e)
        {
            if(VibeWindow.b_mute)
                this.SetImage((Image)sender, 24, 24, "Rows[17][20]");
            else
                this.SetImage((Image)sender, 24, 24, "Rows[14][20]");
        }

        private void SoundButton_MouseLeave(object sender, MouseEventArgs e)
        {
            if(VibeWindow.b_mute)
                this.SetImage((Image)sender, 24, 24, "Rows[16][20]");
            else
                this.SetImage((Image)sender, 24, 24, "Rows[13][20]");
        }

        private void SoundButton_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            bSoundDown = true;
            if(VibeWindow.b_mute)
                this.SetImage((Image)sender, 24, 24, "Rows[15][20]");
            else
                this.SetImage((Image)sender, 24, 24, "Rows[12][20]");
        }

        /// <summary>
        /// Toggles the shared mute flag and the player's mute; the volume value stays unchanged.
        /// </summary>
        private void SoundButton_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (bSoundDown == false)
                return;
            this.bSoundDown = false;
            if (VibeWindow.b_mute)
            {
                VibeWindow.b_mute = false;
                this.SetImage((Image)sender, 24, 24, "Rows[14][20]");
                UC_Display.m_MediaPlayer.settings.mute = false;
            }
            else
            {
                VibeWindow.b_mute = true;
                this.SetImage((Image)sender, 24, 24, "Rows[17][20]");
                UC_Display.m_MediaPlayer.settings.mute = true;
            }
        }
        #endregion

        #region Win close events
        /// <summary>
        /// Cancels every close except the one ReleaseWin triggers after setting bShouldClose.
        /// </summary>
        private void Win_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!bShouldClose)
            {
                e.Cancel = true;
            }
        }
        #endregion

        #region Set sound and process
        /// <summary>
        /// From here until any mouse up, the global hook's move events set the volume.
        /// </summary>
        private void SoundSlide_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            this.hookmode = HookMode.Sound;
            this.mouseHook.Start();
        }

        /// <summary>
        /// Works only while the knob is visible, i.e. once progress is above 0. Multiplying the
        /// position by dpi_x puts it in canvas units. GetPercent does not clamp; its value sets the
        /// seek position, and SetProcess clamps its own copy.
        /// </summary>
        private void ClickOnProcessStrag(object sender, MouseEventArgs e)
        {
            if (Img_ProcessBarSlide.Visibility == Visibility.Visible)
            {
                DPI dpi = common.GetCurrentDPI();
                double percent = GetPercent(e.GetPosition(this).X * dpi.dpi_x);
                double maxtime = this.UC_Display.m_MediaPlayer.currentMedia.duration;
                this.UC_Display.m_MediaPlayer.Ctlcontrols.currentPosition = maxtime * percent / 100;
                this.SetProcess(percent);
            }
        }

        /// <summary>
        /// Maps x linearly from the bar's Left (132) to the track end minus 4 (223) onto 0..100; x
        /// = 177.5 gives 45.5 / 91 × 100 = 50. Points outside that span give values below 0 or
        /// above 100.
        /// </summary>
        private double GetPercent(double x)
        {
            double percent = 0;
            double left = Canvas.GetLeft(this.Img_ProcessBar);
            double right = Canvas.GetLeft(this.Strag) + this.Strag.Width - 4;
            percent = (x - left) / (right - left);
            percent *= 100;
            return percent;
        }

        /// <summary>
        /// Pauses and then seeks to the given share of the duration, keeping the display in Pause.
        /// Any exception, including a null UC_Display, is swallowed, leaving whatever steps already
        /// ran.
        /// </summary>
        public void SetCurrentPos(double percent)
        {
            try
            {
                this.CurrentPlayMode = PlayMode.Pause;
                this.SetImage(this.PlayButton, 24, 24, "Rows[5][20]");
                this.UC_Display.m_MediaPlayer.Ctlcontrols.pause();
                double maxtime = this.UC_Display.m_MediaPlayer.currentMedia.duration;
                double currentpos = maxtime * percent / 100;
                this.UC_Display.m_MediaPlayer.Ctlcontrols.currentPosition = currentpos;
            }
            catch { }
        }

        /// <summary>
        /// The drag is tracked by the window's own MouseMove and MouseUp without capturing the
        /// mouse, so moves are seen only while the pointer is over the window.
        /// </summary>
        private void ClicekOnProcessSlide(object sender, MouseEventArgs e)
        {
            this.b_slidedown = true;
        }

        private bool b_slidedown = false;
        /// <summary>
        /// Each move inside the track pauses and seeks, so playback stays paused for the whole
        /// drag.
        /// </summary>
        private void process_MouseMove(object sender, MouseEventArgs e)
        {
            if (b_slidedown == false)
                return;
            System.Windows.Point p = e.GetPosition(this);
            if (p.X > Canvas.GetLeft(this.Strag) && p.X < Canvas.GetLeft(this.Strag) + this.Strag.Width)
            {
                DPI dpi = common.GetCurrentDPI();
                double temp = GetPercent(p.X * dpi.dpi_x);
                this.SetCurrentPos(temp);
                this.SetProcess(temp);
            }
        }

        /// <summary>
        /// Ending a knob drag always resumes playback and shows the play-state image, whatever the
        /// mode was before the drag.
        /// </summary>
        private void process_MouseUp(object sender, MouseEventArgs e)
        {
            if (b_slidedown)
            {
                this.b_slidedown = false;
                this.CurrentPlayMode = PlayMode.Play;
                this.UC_Display.m_MediaPlayer.Ctlcontrols.play();
                this.SetImage(this.PlayButton, 24, 24, "Rows[25][20]");
            }
        }

        /// <summary>
        /// Sets the volume from the click point and starts the hook, so holding the button
        /// continues as a drag. A volume above 0 clears mute everywhere; 0 leaves the mute state as
        /// it was.
        /// </summary>
        private void ClickOnSoundStrag(object sender, MouseEventArgs e)
        {
            if (Img_SoundSlide.Visibility == Visibility.Visible)
            {
                this.hookmode = HookMode.Sound;
                this.mouseHook.Start();
                DPI dpi = common.GetCurrentDPI();
                VibeWindow.player_sound = GetSoundPercent(e.GetPosition(this).X * dpi.dpi_x);
                this.SetSound((int)VibeWindow.player_sound);
                this.UC_Display.m_MediaPlayer.settings.volume = (int)VibeWindow.player_sound;
                if ((int)VibeWindow.player_sound > 0)
                {
                    this.SetImage(this.SoundButton, 24, 24, "Rows[13][20]");
                    this.UC_Display.m_MediaPlayer.settings.mute = false;
                    VibeWindow.b_mute = false;
                }
            }
        }

        /// <summary>
        /// Has a timer-tick signature; the percentage is position / duration × 100. A position over
        /// a zero duration gives infinity, which SetProcess clamps to 100, and any player exception
        /// is swallowed.
        /// </summary>
        public void SetProcessBar(object source, System.EventArgs e)
        {
            try
            {
                double currpos = this.UC_Display.m_MediaPlayer.Ctlcontrols.currentPosition;
                double maxtime = this.UC_Display.m_MediaPlayer.currentMedia.duration;
                double percent = (currpos / maxtime) * 100;
                this.SetProcess(percent);
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Updates the cover, the title and the radio state for the item, then resets the progress
        /// bar to 0, which hides it. One try covers all steps, so a failing cover load also skips
        /// the title, radio and progress updates.
        /// </summary>
        public void UpdateMediaInfo(PlayItem item)
        {
            try
            {
                //cover picture
                if (item.data.CoverPicURI1 != "")
                {
                    // Uri here must be absolute; only the first decoded frame is shown.
                    BitmapDecoder decoder = BitmapDecoder.Create(new Uri(item.data.CoverPicURI1), BitmapCreateOptions.None, BitmapCacheOption.None);
                    if (decoder.Frames.Count > 0)
                    {
                        BitmapSource source = decoder.Frames[0];
                        this.MediaPic.Source = source;
                    }
                }
                //medianame
                if (item.data.PremiumURI == "FileNotExist")
                {
                    this.MediaName.Text = item.data.Name + " " + CommonString.strFileNotExist;
                }
                else
                {
                    this.MediaName.Text = item.data.Name;
                }
                if (item.b_radio)
                {
                    this.bRadio = true;
                    this.SetPlayButton(false);
                }
                else
                    this.bRadio = false;
                this.SetProcess(0);
            }
            catch (Exception ce)
            {
                string exceptionstring = ce.Message;
            }
        }

        /// <summary>
        /// Hides the window instead of closing it, since Win_Closing would cancel a close. The
        /// position and progress timers are stopped before the player is disposed, so no later tick
        /// reads it. The IsDisposed check keeps a second call, or ReleaseWin, from disposing it
        /// again.
        /// </summary>
        public void CloseWin()
        {
            this.b_IsVisible = false;
            this.Visibility = Visibility.Hidden;
            // Zero size until the next SetMedia or SetExternalMedia sets 330 × 100 and UpdateUI
            // the final height.
            this.Width = 0;
            this.Height = 0;
            if (UC_Display != null && UC_Display.m_MediaPlayer.IsDisposed == false)
            {
                if (VibeWindow != null && VibeWindow.BriveriaPlayerWindow != null && VibeWindow.BriveriaPlayerWindow.Timer_GetCurrentPos.IsEnabled == true)
                    VibeWindow.BriveriaPlayerWindow.Timer_GetCurrentPos.Stop();
                if (this.UC_Display.Timer_SetProcess.IsEnabled == true)
                    this.UC_Display.Timer_SetProcess.Stop();
                if (this.UC_Display.Timer_PlayNext != null)
                    this.UC_Display.Timer_PlayNext.Stop();
                this.UC_Display.m_MediaPlayer.Dispose();
            }
            if (VibeWindow != null && VibeWindow.BriveriaPlayerWindow != null && VibeWindow.BriveriaPlayerWindow.Timer_PlayNext_ExtendBgPlayer != null)
                VibeWindow.BriveriaPlayerWindow.Timer_PlayNext_ExtendBgPlayer.Stop();
        }

        /// <summary>
        /// Maps x from the volume track's Left (265) to its end minus 4 (309) onto 0..100 and
        /// clamps; x = 287 gives 22 / 44 × 100 = 50.
        /// </summary>
        private double GetSoundPercent(double x)
        {
            double percent = VibeWindow.player_sound;
            double left = Canvas.GetLeft(this.SoundStrag);
            double right = Canvas.GetLeft(this.SoundStrag) + this.SoundStrag.Width - 4;
            percent = (x - left) / (right - left);
            percent *= 100;
            if (percent < 0)
                percent = 0;
            else if (percent > 100)
                percent = 100;
            return percent;
        }

        #region For mouse hook events
        /// <summary>
        /// Any mouse up anywhere ends the hook drag, even outside this window.
        /// </summary>
        private void mouseHook_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.hookmode = HookMode.None;
            this.mouseHook.Stop();
        }
        
        /// <summary>
        /// e.X is a screen coordinate in device pixels; subtracting Left × dpi_x gives a canvas x.
        /// With dpi 1, Left 40 and e.X 327 that is 287, i.e. 50% volume.
        /// </summary>
        private void mouseHook_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            DPI dpi = common.GetCurrentDPI();
            if (this.hookmode == HookMode.Sound)
            {
                VibeWindow.player_sound = GetSoundPercent((e.X - this.Left * dpi.dpi_x));
                this.SetSound((int)VibeWindow.player_sound);
                if ((int)VibeWindow.player_sound > 0)
                {
                    this.SetImage(this.SoundButton, 24, 24, "Rows[13][20]");
                    UC_Display.m_MediaPlayer.settings.mute = false;
                    VibeWindow.b_mute = false;
                }
                UC_Display.m_MediaPlayer.settings.volume = (int)VibeWindow.player_sound;
            }
        }
        #endregion

        /// <summary>
        /// Release win
        /// </summary>
        public void ReleaseWin()
        {
            // The flag is set first so Win_Closing lets this Close through; the player is disposed
            // here only if CloseWin has not done it.
            this.bShouldClose = true;
            if (UC_Display != null && UC_Display.m_MediaPlayer.IsDisposed == false)
                UC_Display.m_MediaPlayer.Dispose();
            this.Close();
        }

        /// <summary>
        /// Set play button image and enable or disable
        /// </summary>
        public void SetPlayButton(string url)
        {
            // Enabled state comes from bRadio: radio items get a disabled button at 0.3 opacity,
            // others an enabled, opaque one.
            bool bCanPause = !this.bRadio;

            this.PlayButton.IsEnabled = bCanPause;
            this.m_bCanPause = bCanPause;
            if (!bCanPause)  
                this.PlayButton.Opacity = 0.3d;
            else
                this.PlayButton.Opacity = 1d;
        }

        /// <summary>
        /// Sets enabled state and opacity from the argument and keeps m_bCanPause in step with
        /// them.
        /// </summary>
        public void SetPlayButton(bool bCanPause)
        {
            this.PlayButton.IsEnabled = bCanPause;
            this.m_bCanPause = bCanPause;
            if (!bCanPause)
                this.PlayButton.Opacity = 0.3d;
            else
                this.PlayButton.Opacity = 1d;
        }

        /// <summary>
        /// Sets the image only; mode and enabled state are untouched.
        /// </summary>
        public void SetPlayButtonPic(string path)
        {
            this.SetImage(this.PlayButton, 24, 24, path);
        }

        /// <summary>
        /// Hide is the 75-pixel strip at the bottom of the screen; Expand shows the whole window.
        /// </summary>
        private enum WinMode
        {
            Expand,
            Hide
        }

        public enum PlayMode
        {
            Play,
            Pause,
            Stop
        }

        /// <summary>
        /// The handlers here check only Sound; the hook's move handler ignores every other value.
        /// </summary>
        private enum HookMode
        {
            None,
            Sound,
            Process
        }
    }
}
