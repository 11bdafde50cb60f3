/*
 * Runs one file download at a time in a collapsible WPF panel, queues the rest, and files each
 * finished item according to its kind. AddtoDownload works out the file name and folder.
 * creatadownload then either starts a DownLoadFileThread or, while one is running, appends the
 * item to m_waitinglist; m_bIsDownloadStoped decides which. A one-second DispatcherTimer drives
 * RefreshProgress, which draws the bar, pauses on a lost connection, extracts .zip files on a
 * worker thread and, at 100 percent, records history and starts the next queued item through
 * downWaitingItems. Finished .acsm files are opened in an external reader, and a second timer
 * polls that reader's manifest until the .epub appears and can be copied.
 */
namespace fenvania
{
    using ICSharpCode.SharpZipLib.Zip;
    using Microsoft.Win32;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using System.Xml;

    public partial class downloadwindow : UserControl, IComponentConnector
    {
        /// <summary>
        /// Receives the flags written by InternetGetConnectedState in isConnectInternet; only the
        /// call's boolean result is ever read.
        /// </summary>
        private int dwFlag;
        private System.Collections.ArrayList histlist = new System.Collections.ArrayList();
        /// <summary>
        /// Worker for the running download. creatadownload and RestartDownload replace it, and it
        /// is still read after it finishes, for example when downWaitingItems asks whether its
        /// thread is alive.
        /// </summary>
        public DownLoadFileThread dftInfo;
        /// <summary>
        /// Ticks once a second into RefreshProgress. A new timer comes with each new worker, and
        /// the pause, error, cancel and finish paths stop it.
        /// </summary>
        private DispatcherTimer myTimer;
        /// <summary>
        /// Queued DWFILEINFO items in start order, with index 0 next to run; ReadWaitingList
        /// replaces the whole list and WriteWaitinglistToFile saves it.
        /// </summary>
        private System.Collections.ArrayList m_waitinglist;
        /// <summary>
        /// Waiting-list XML file; downWaitingItems and onWaitingItemDelClicked delete entries from
        /// it by id.
        /// </summary>
        private string m_defaultxmlUrl;
        /// <summary>
        /// m_url_Path, m_save_Path, m_fileName, m_spcontentid and m_show_filename describe the
        /// latest item handed in by AddtoDownload or taken from the queue, and are overwritten even
        /// when that item only gets queued.
        /// </summary>
        private string m_url_Path;
        /// <summary>
        /// History of EXE downloads, kept in the common folder; other kinds are recorded in the
        /// per-user file held in m_auermusic_Path.
        /// </summary>
        private string m_historylist_Path;
        private string m_save_Path;
        private string m_fileName;
        private string m_spcontentid;
        private string m_show_filename;
        /// <summary>
        /// Copy of the item actually downloading, taken when it starts. RestartDownload and
        /// RefreshProgress read these, so a retry still targets the running item after later
        /// AddtoDownload calls have overwritten the m_* fields.
        /// </summary>
        private string m_current_url;
        private string m_current_savepath;
        private string m_current_filename;
        private string m_current_spcontentid;
        /// <summary>
        /// Kind of the latest item; m_current_player_type keeps the kind of the running one and
        /// selects the finishing steps in RefreshProgress and AddtoHistoryList.
        /// </summary>
        private int m_player_type;
        private int m_current_player_type;
        /// <summary>
        /// True while the pause button shows its pause art, false while it shows resume art; the
        /// hover, leave and press handlers pick their images from it.
        /// </summary>
        private bool m_bPausePic;
        /// <summary>
        /// True while the download is paused by the user or halted by a connection error; the pause
        /// button and the refresh button resume only from this state.
        /// </summary>
        private bool m_bIdentify;
        /// <summary>
        /// True while the panel is collapsed to 78 units, false while expanded to 397.
        /// </summary>
        private bool m_bArrow1;
        /// <summary>
        /// The m_bImg_* flags record a mouse press on a button. The matching MouseUp acts only if
        /// the flag is still set, and MouseLeave clears it, so sliding off a button before release
        /// cancels the click.
        /// </summary>
        private bool m_bImg_Arrow;
        private bool m_bImg_Pause;
        private bool m_bImg_Del;
        private bool m_bImg_Waitinglist_Del;
        /// <summary>
        /// True when no download is running; creatadownload starts an item directly only in this
        /// state and queues it otherwise.
        /// </summary>
        private bool m_bIsDownloadStoped;
        private MainWindow main_win;
        private System.Collections.ArrayList download_list = new System.Collections.ArrayList();
        private string m_auermusic_Path;
        private string m_SpContentID;

        /// <summary>
        /// Content of the latest AddtoDownload call; its AttrList fills gaps in the .acsm metadata
        /// and supplies the title used by bMatched.
        /// </summary>
        private ContentData m_contentdata;
        private string strSpName;
        /// <summary>
        /// Counts ticks seen at 100 percent, so the full bar is painted on the first such tick and
        /// the item is finished on the next.
        /// </summary>
        private int download_ok_time;
        /// <summary>
        /// Extraction state shared with the unzip thread: 0 while downloading or before extraction
        /// writes anything, 1 once it writes data, 2 when it has finished.
        /// </summary>
        private int int_upzip_status;

        /// <summary>
        /// Metadata of the downloaded .acsm file, completed from content attributes; new manifest
        /// records are matched against it.
        /// </summary>
        private RecordItem acsm_item = new RecordItem();
        /// <summary>
        /// Content records read from the reader's manifest; Ckeck_Adobe_Download_Thread compares
        /// its count before and after a reread to spot a newly added book.
        /// </summary>
        private ArrayList Record_List = new ArrayList();
        /// <summary>
        /// Worker of the finished .acsm download, kept so the epub poll can build the history entry
        /// later from its path, name, URL and id.
        /// </summary>
        private DownLoadFileThread m_sDwInfo;
        /// <summary>
        /// After the install prompt, polls once a second for the reader process and its window.
        /// </summary>
        private DispatcherTimer Ckeck_Process_Timer;
        /// <summary>
        /// Set by mbw_closeEvent when the in-app browser closes; Ckeck_Process_Thread uses it to
        /// decide whether it still has to close the browser itself.
        /// </summary>
        private bool b_browser_closed;
        private MyBrower mbw_adobe;
        /// <summary>
        /// Polls the manifest once a second until the book from the current .acsm shows up or the
        /// reader process exits.
        /// </summary>
        private DispatcherTimer Ckeck_Adobe_Download_Timer;

        /// <summary>
        /// Native connectivity query; a false result is treated as no connection.
        /// </summary>
        [DllImport("winInet.dll", EntryPoint = "InternetGetConnectedState")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

        /// <summary>
        /// Raised with the content id once an item is recorded: directly for every non-.acsm kind,
        /// and after the .epub copy for an .acsm.
        /// </summary>
        private event Download_Success _Download_Success_Event;

        public event Download_Success Download_Success_Event
        {
            add
            {
                this._Download_Success_Event += value;
            }
            remove
            {
                this._Download_Success_Event -= value;
            }
        }

        /// <summary>
        /// Extraction progress written by the unzip thread; RefreshProgress shows it instead of
        /// download progress once int_upzip_status leaves 0, and -1 from it means extraction
        /// failed.
        /// </summary>
        private double ProcessUnzip;

        /// <summary>
        /// Needs the main window, whose UserManager, shared message box, canvas and resources later
        /// calls use. The panel starts idle, collapsed to 78 units, showing the pause art.
        /// </summary>
        public downloadwindow(MainWindow main_window)
        {
            this.InitializeComponent();
            this.tp_refresh.Content = CommonString.strRefresh;
            this.tp_deleteall.Content = CommonString.strDeleteAll;
            this.main_win = main_window;
            this.m_waitinglist = new ArrayList();
            // The waiting list and EXE history sit directly in the common folder rather than under
            // a user id.
            this.m_defaultxmlUrl = CommonStringPath.commonpath + "waitinglist.xml";
            this.m_historylist_Path = CommonStringPath.commonpath + "DownloadHislist.xml";
            this.m_bIsDownloadStoped = true;
            this.Height = 78.0;
            this.m_bPausePic = true;
            this.m_bIdentify = false;
            this.m_bArrow1 = true;
        }

        /// <summary>
        /// Works out the file name and target folder from the play type, then starts or queues the
        /// download. Returns false when an EXE is already in history and could be launched, or when
        /// creatadownload refuses the item or fails.
        /// </summary>
        public bool AddtoDownload(ContentData contentdata,PlayType pt, string strMaincategory, string strSpname, string strArtist, string strAlbum, string strSpcontentid)
        {                      
            this.m_contentdata = contentdata;
            this.strSpName = strSpname;
            string strFileNamePre = this.m_contentdata.Name;
            string strUrl = pt.Uri;
            this.m_url_Path = pt.Uri;
            this.m_player_type = pt.Kind;
            if (this.m_player_type == MimeType.EXEDOWNLOAD)
            {
                // An EXE takes its name from the URL after the last slash, so .../files/setup.exe
                // gives setup.exe; the name is cleaned only when common rejects it.
                this.m_fileName = strUrl.Remove(0, strUrl.LastIndexOf("/") + 1);
                if (!common.IsValidFileName(this.m_fileName))
                {
                    this.m_fileName = common.ReplaceBadCharOfFileName(this.m_fileName);
                }
                this.m_save_Path = CommonStringPath.commongamepath;
            }
            else
            {
                // Other kinds use the content name plus the play type's suffix, for example a name
                // of Song and suffix .mp3 gives Song.mp3.
                this.m_fileName = strFileNamePre + pt.Suffix;
                if (!common.IsValidFileName(this.m_fileName))
                {
                    this.m_fileName = common.ReplaceBadCharOfFileName(this.m_fileName);
                }
                if (this.m_player_type == MimeType.MP3DOWNLOAD)
                {
                    // MP3 files are filed one folder level each by user id, region, category,
                    // provider, artist and album.
                    this.m_save_Path = CommonStringPath.commonpath + this.main_win.UserManager.m_UserId + "\\" + this.main_win.UserManager.region_info + "\\" + strMaincategory + "\\" + strSpname + "\\" + strArtist + @"\" + strAlbum + "\\";
                }
                else if (this.m_player_type == MimeType.ACSMDOWNLOAD)
                {
                    // An .acsm gets its own acsm folder under the provider folder. The folder is
                    // emptied first so it holds only the file now being fetched, and
                    // Ckeck_Adobe_Download_Thread later strips acsm\ from this path to place the
                    // .epub one level up.
                    this.m_save_Path = CommonStringPath.commonpath + this.main_win.UserManager.m_UserId + "\\" + this.main_win.UserManager.region_info + "\\" + strMaincategory + "\\" + strSpname + @"\acsm\";
                    if (Directory.Exists(this.m_save_Path))
                    {
                        DeleteFolder(this.m_save_Path);
                    }
                }
                else
                {
                    // Every other kind stops at the provider folder.
                    this.m_save_Path = CommonStringPath.commonpath + this.main_win.UserManager.m_UserId + "\\" + this.main_win.UserManager.region_info + "\\" + strMaincategory + "\\" + strSpname + @"\";
                }
            }
            this.m_show_filename = strFileNamePre;
            this.m_spcontentid = strSpcontentid;
            this.m_SpContentID = strSpcontentid;
            // Only EXE downloads consult the history. IsItemHaddownloaded is true only when the
            // item is listed and could also be started from its registry entry.
            if (this.m_player_type == MimeType.EXEDOWNLOAD)
            {
                if (this.IsItemHaddownloaded(this.m_spcontentid, this.m_historylist_Path))
                {
                    // The item was just launched from its registry entry, so the installer left in
                    // the game folder is deleted and nothing is downloaded.
                    if (File.Exists(CommonStringPath.commongamepath + this.m_fileName))
                    {
                        try
                        {
                            File.Delete(CommonStringPath.commongamepath + this.m_fileName);                            
                        }
                        catch (Exception exception)
                        {
                            Console.WriteLine(exception.ToString());
                        }
                    }
                    // The panel hides only when nothing is queued or running.
                    if ((this.m_waitinglist.Count == 0) && this.m_bIsDownloadStoped)
                    {
                        this.Visibility = Visibility.Collapsed;
                    }
                    return false;
                }
                return this.creatadownload();
            }
            return this.creatadownload();
        }

        /// <summary>
        /// Starts the item held in the m_* fields when the panel is idle, otherwise appends it to
        /// the waiting list. Returns false for a URL that is already running or queued, or when
        /// starting throws, in which case the panel is hidden again.
        /// </summary>
        private bool creatadownload()
        {

            this.Visibility = Visibility.Visible;
            try
            {
                if (this.m_bIsDownloadStoped)
                {
                    this.m_current_url = this.m_url_Path;
                    this.m_current_savepath = this.m_save_Path;
                    this.m_current_filename = this.m_fileName;
                    this.m_current_spcontentid = this.m_spcontentid;
                    this.m_current_player_type = this.m_player_type;

                    this.img_currdownerror.Visibility = Visibility.Collapsed;
                    this.tb_download_num.Text = this.m_show_filename;
                    this.tb_download_num.Visibility = Visibility.Visible;
                    new SetImgBinding("Rows[14][8]", this.img_pause_cur);

                    this.m_bIdentify = false;
                    this.m_bPausePic = true;
                    // Raises the process-wide ServicePointManager cap on concurrent connections
                    // per host before the worker is made.
                    ServicePointManager.DefaultConnectionLimit = 1000;
                    this.dftInfo = new DownLoadFileThread(this.m_url_Path, this.m_save_Path, this.m_fileName, this.m_spcontentid);
                    this.dftInfo.DownloadChangeEvent += new DownLoadFileThread.DownloadDelegate(this.dftInfo_DownloadChangeEvent);
                    this.myTimer = new DispatcherTimer();
                    this.myTimer.Interval = new TimeSpan(0, 0, 1);
                    this.myTimer.Tick += new EventHandler(this.RefreshProgress);
                    Console.WriteLine("DWFILE____" + this.m_fileName + "_________");
                    // Only the provider name decides the boolean passed to Start.
                    if(this.strSpName=="I-play")
                    {
                        this.dftInfo.Start(true);
                    }
                    else
                    {
                        this.dftInfo.Start(false);
                    }                 
                    // The timer starts after the worker, so its first tick a second later has
                    // progress to read. The two finish counters are reset for the new item.
                    this.myTimer.Start();
                    this.download_ok_time = 0;
                    this.int_upzip_status = 0;
                    this.m_bIsDownloadStoped = false;
                    return true;
                }
                // Busy: the latest item becomes a queue entry with its folder, name, URL, id and
                // display name.
                DWFILEINFO tmpInfo = new DWFILEINFO
                {
                    strFileDir = this.m_save_Path,
                    strFileName = this.m_fileName,
                    strFileUrl = this.m_url_Path,
                    strId = this.m_spcontentid,
                    strShowFileName = this.m_show_filename
                };
                Console.WriteLine("WAITINGFILE____" + this.m_fileName + "_________");
                // A URL equal to the running download's or to any queued item's is turned away
                // with false.
                if (!this.IsURLExist(tmpInfo))
                {
                    this.AddToWatingList(tmpInfo);
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception exception)
            {
                this.Visibility = Visibility.Collapsed;
                Console.WriteLine(exception.ToString());
                return false;
            }
        }

        /// <summary>
        /// Only code 405 from the worker gets a log line; other codes are ignored.
        /// </summary>
        private void dftInfo_DownloadChangeEvent(int CurrentParam)
        {
            if (CurrentParam == 405)
            {
                Console.WriteLine("change name failed!");
            }
        }

        /// <summary>
        /// Timer handler that turns the worker's or the extractor's progress into the bar and
        /// drives the state changes. The value is truncated to an integer for the tests. 1 to 99
        /// draws the bar, -1 or a dropped connection stops the download and offers a retry, and 100
        /// finishes the item over two ticks.
        /// </summary>
        public void RefreshProgress(object source, EventArgs e)
        {
            double CurrentProcess = 0.0;
            Console.WriteLine(this.dftInfo.ProcessDownLoad.ToString());
            // Once extraction has begun, its progress replaces the download's.
            if (this.int_upzip_status == 0)
            {
                CurrentProcess = this.dftInfo.ProcessDownLoad;
            }
            else
            {
                CurrentProcess = this.ProcessUnzip;
            }
            // When a .zip file reaches 100 and extraction has not yet reported, a background
            // thread gets a DWFILEINFO with the worker's folder, name, URL and id and extracts the
            // archive if it exists on disk.
            if (((((int)CurrentProcess) == 100) && this.m_current_filename.Contains(".zip")) && (this.int_upzip_status == 0))
            {
                DWFILEINFO dwFileInfo = new DWFILEINFO
                {
                    strFileDir = this.dftInfo.Save_Path,
                    strFileName = this.dftInfo.FileName,
                    strFileUrl = this.dftInfo.Url_Path,
                    strId = this.dftInfo.strId
                };
                FileInfo filzip = new FileInfo(dwFileInfo.strFileDir + "\\" + dwFileInfo.strFileName);
                if (filzip.Exists)
                {
                    string tmpfileName = dwFileInfo.strFileDir + "\\" + dwFileInfo.strFileName;
                    if (tmpfileName.Contains(@"\\"))
                    {
                        tmpfileName = tmpfileName.Replace(@"\\", @"\");
                    }
                    ParameterizedThreadStart start = new ParameterizedThreadStart(this.Start_UnZip_Thread);
                    Thread thread = new Thread(start);
                    thread.Start(dwFileInfo);
                }
            }
            // A .zip download is shown at 95 percent of its real value until extraction takes
            // over, so 40 shows as 38 and a complete download as 100 / 10 * 9.5 = 95; UnZipFile
            // reports the last stretch from 95 to 100.
            if (m_current_filename.Contains(".zip") && this.int_upzip_status == 0)
            {
                CurrentProcess = CurrentProcess / 10.0 * 9.5;
            }
            // A disconnect reported by the worker, or a failed system check, suspends the worker
            // and forces the value to -1, so the branch further down also shows the retry box.
            if (this.dftInfo.bDisConnect || !this.isConnectInternet())
            {
                try
                {
                    this.m_bIdentify = true;
                    this.m_bPausePic = false;
                    this.myTimer.Stop();
                    this.dftInfo.Suspend();
                    CurrentProcess = -1.0;
                    this.dftInfo.ProcessDownLoad = -1.0;
                    // Extraction state drops back to 0, so a retry starts again from the download
                    // stage.
                    this.int_upzip_status = 0;
                    new SetImgBinding("Rows[17][8]", this.img_pause_cur);
                    this.RefreshShowDownError(true);
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception.ToString());
                }
            }
            else
            {
                this.RefreshShowDownError(false);
            }
            try
            {
                if ((((int)CurrentProcess) > 0) && (((int)CurrentProcess) < 100))
                {
                    // Each percent is 2.2 units of bar, so 50 percent draws 110 units with the
                    // right cap's left margin at 107, and a full bar is 220 units.
                    double ImgWidth = ((int)CurrentProcess) * 2.2;
                    this.tb_download_per.Text = ((int)CurrentProcess) + "%";
                    this.tb_download_num.Visibility = Visibility.Visible;
                    this.tb_download_per.Visibility = Visibility.Visible;
                    this.img_progress_left.Visibility = Visibility.Visible;
                    this.img_progress_mid.Visibility = Visibility.Visible;
                    this.img_progress_right.Visibility = Visibility.Visible;
                    this.img_progress_mid.Width = ImgWidth;
                    this.img_progress_right.Margin = new Thickness(ImgWidth - 3.0, 0.0, ImgWidth + 2.0, 25.0);
                }
                else if ((((int)CurrentProcess) == -1) || this.dftInfo.bDisConnect)
                {

                    // The main window holds one shared message box: it is created on first use,
                    // and on later errors it is refilled and shown again, with the pop-up
                    // animation when bOpenAni is set.
                    if (this.main_win.messagebox == null)
                    {
           
                        this.main_win.messagebox = new MyMessageBox(CommonString.strSomeErrorFail, CommonString.strTryA, CommonString.strCancel,this.main_win);
                        this.main_win.messagebox.Show();
                       
                    }
                    else
                    {
                        this.main_win.messagebox.ChangeData(CommonString.strSomeErrorFail, CommonString.strTryA, CommonString.strCancel);
                        DPI dpi = common.GetCurrentDPI();
                        if (this.main_win.bOpenAni)
                        {                           
                            // The animation's sizes are the given values divided by the current
                            // DPI factors.
                            Popup_Animation AnimationPopup = new Popup_Animation(this.main_win.messagebox.viewbox, 416.0 / dpi.dpi_x, 308.0 / dpi.dpi_y, this.main_win.Width / dpi.dpi_x, this.main_win.Height / dpi.dpi_y, true);
                            AnimationPopup.sb.Begin((FrameworkElement)this.main_win.messagebox.viewbox, true);
                        }
                        this.main_win.messagebox.Show();
                    }
                    // The box's answer arrives in MyMessageBox_clickEvent, which can restart the
                    // download.
                    this.main_win.messagebox.clickEvent += new WarningclickDelegate(this.MyMessageBox_clickEvent);
                    this.myTimer.Stop();
                    this.m_bIdentify = true;
                    this.m_bPausePic = false;
                    this.dftInfo.Suspend();
                    new SetImgBinding("Rows[17][8]", this.img_pause_cur);
                    this.RefreshShowDownError(true);
                }
                else if (((int)CurrentProcess) == 100)
                {
                    // The first tick at 100 only paints the full bar, so it stays visible for
                    // about one interval before the next tick removes it.
                    if (this.download_ok_time == 0)
                    {
                        download_ok_time++;
                        double ImgWidth = ((int)CurrentProcess) * 2.2;
                        this.tb_download_per.Text = ((int)CurrentProcess) + "%";
                        this.tb_download_num.Visibility = Visibility.Visible;
                        this.tb_download_per.Visibility = Visibility.Visible;
                        this.img_progress_left.Visibility = Visibility.Visible;
                        this.img_progress_mid.Visibility = Visibility.Visible;
                        this.img_progress_right.Visibility = Visibility.Visible;
                        this.img_progress_mid.Width = ImgWidth;
                        this.img_progress_right.Margin = new Thickness(ImgWidth - 3.0, 0.0, ImgWidth + 2.0, 25.0);
                    }
                    else
                    {
                            // Finishing: hide the bar, record the item, stop timer and worker,
                            // then mark the panel idle so creatadownload can start the next item
                            // directly.
                            this.int_upzip_status = 0;
                            this.tb_download_num.Visibility = Visibility.Collapsed;
                            this.tb_download_per.Visibility = Visibility.Collapsed;
                            this.img_progress_left.Visibility = Visibility.Collapsed;
                            this.img_progress_mid.Visibility = Visibility.Collapsed;
                            this.img_progress_right.Visibility = Visibility.Collapsed;
                            // History is written while dftInfo still describes the finished item,
                            // before Stop is called.
                            this.AddtoHistoryList(this.dftInfo);
                            this.myTimer.Stop();
                            this.dftInfo.Stop();
                            this.m_bIsDownloadStoped = true;
                            try
                            {
                                // A finished EXE is started right away. A failure to start it is
                                // shown to the user in a message box rather than only logged.
                                if (this.m_current_player_type == MimeType.EXEDOWNLOAD)
                                {
                                    try
                                    {
                                        Process.Start(this.dftInfo.Save_Path + this.dftInfo.FileName);
                                    }
                                    catch (Exception eee)
                                    {
                                        MyMessageBox tmp = new MyMessageBox(eee.Message, CommonString.strOk, this.main_win);
                                        tmp.Show();
                                    }
                                    
                                }
                            }
                            catch (Exception exception2)
                            {
                                Console.WriteLine(exception2.ToString());
                            }
                            // Starts the next queued item, or hides the panel when none is left
                            // and the worker thread has ended.
                            downWaitingItems();

                    }                  
                }
                else if (((int)CurrentProcess) != 0)
                {
                    Console.WriteLine("dw process is : " + CurrentProcess.ToString());
                }
            }
            catch (Exception exception3)
            {
                Console.WriteLine(exception3.ToString());
            }
        }

        /// <summary>
        /// Answer from the retry box. Button 1 clears the paused state, restores the pause art and
        /// restarts the saved m_current_* item; 0 leaves the download halted. It does nothing once
        /// the download has been cancelled or has finished.
        /// </summary>
        private void MyMessageBox_clickEvent(int i)
        {
            if (this.m_bIsDownloadStoped)
            {
                return;
            }
            try
            {
                switch (i)
                {
                    case 1:
                        this.m_bIdentify = false;
                        this.m_bPausePic = true;
                        new SetImgBinding("Rows[14][8]", this.img_pause_cur);
                        this.RestartDownload();
                        // The error mark stays on when the connection is still down after the
                        // restart.
                        this.RefreshShowDownError(!common.IsConnected());
                        break;

                    case 0:
                        break;
                }
                // The handler detaches itself from the shared box after each answer it handles.
                this.main_win.messagebox.clickEvent -= new WarningclickDelegate(this.MyMessageBox_clickEvent);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }
        }
        /// <summary>
        /// Sets the error mark like RefreshShowDownError, then rebuilds the queue view.
        /// </summary>
        public void RefreshWatingListDisplay(bool bwar)
        {
            if (bwar)
            {
                this.img_currdownerror.Visibility = Visibility.Visible;
            }
            else
            {
                this.img_currdownerror.Visibility = Visibility.Collapsed;
            }
            this.RefreshWaitingListShow();
        }
        /// <summary>
        /// Shows the error mark for true and hides it for false.
        /// </summary>
        public void RefreshShowDownError(bool bwar)
        {
            if (bwar)
            {

                this.img_currdownerror.Visibility = Visibility.Visible;
            }
            else
            {
                this.img_currdownerror.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Rebuilds the queue view from scratch. Each item gets a fresh canvas from CreatCanvas,
        /// which also becomes that item's thiscanvas, and all rows go into a new
        /// downloadScrollViewer.
        /// </summary>
        public void RefreshWaitingListShow()
        {
            this.dwWatingList.Children.Clear();
            List<UIElement> lc = new List<UIElement>();
            int i;
            for (i = 0; i < this.m_waitinglist.Count; i++)
            {
                Canvas tmp = this.CreatCanvas((DWFILEINFO)this.m_waitinglist[i]);
                lc.Add(tmp);

            }
            downloadScrollViewer ds = new downloadScrollViewer(lc, 220, 260, 286);
            this.dwWatingList.Children.Add(ds);
        }

        /// <summary>
        /// Records a finished download according to m_current_player_type. An .acsm is opened in
        /// the reader whose install path the registry gives and then watched for its .epub; if no
        /// path is found or the reader will not start, the user is asked to install it, and no
        /// history is written at this point. An EXE goes into the global history and other kinds
        /// into the user's own file. An MP3's size is also reported, and Download_Success_Event
        /// fires for every non-.acsm kind.
        /// </summary>
        private void AddtoHistoryList(DownLoadFileThread sDwInfo)
        {
            // The per-user history path is rebuilt on each call from the current user id.
            this.m_auermusic_Path = CommonStringPath.commonpath + this.main_win.UserManager.m_UserId + "\\DownloadHislist.xml";
            this.m_sDwInfo = sDwInfo;
            DWFILEINFO tmpdwInfo = new DWFILEINFO
            {
                strFileDir = sDwInfo.Save_Path,
                strFileName = sDwInfo.FileName,
                strFileUrl = sDwInfo.Url_Path,
                strId = sDwInfo.strId
            };
            if (this.m_current_player_type == MimeType.ACSMDOWNLOAD)
            {
                this.read_acsm_file();
                // An empty install path from the registry is treated as no reader installed.
                string AdobeInstallPath = RegistryOperations.GetKeyVauleFromReg("software\\Adobe\\Digital Editions", "InstallPath");
                bool b_openAdobe = false;
                if (AdobeInstallPath != "")
                {
                    try
                    {
                        // The reader is started with the .acsm path as its argument; both are
                        // quoted so paths with spaces pass as one argument each.
                        Process.Start("\"" + AdobeInstallPath + "\"", "\"" + this.m_save_Path + this.m_fileName + "\"");
                        b_openAdobe = true;
                    }
                    catch
                    {
                        b_openAdobe = false;
                        MyMessageBox mmb = new MyMessageBox(CommonString.strInstallEPUB, CommonString.strOk, this.main_win);
                        mmb.clickEvent += new WarningclickDelegate(msgbox_clickEvent);
                        mmb.Show();
                    }
                    if (b_openAdobe)
                    {
                        // Watching the manifest begins only after the reader has been launched.
                        this.Adobe_Download_Epub();
                        return;
                    }
                }
                else
                {
                    MyMessageBox mmb = new MyMessageBox(CommonString.strInstallEPUB,CommonString.strOk,this.main_win);
                    mmb.clickEvent += new WarningclickDelegate(msgbox_clickEvent);
                    mmb.Show();
                    return;
                }

            }
            else
            {
                if (this.m_current_player_type == MimeType.EXEDOWNLOAD)
                {
                    LocalXmlManager.AddAnItemToContentList(tmpdwInfo, this.m_historylist_Path);
                }
                else
                {
                    LocalXmlManager.AddAnItemToContentList(tmpdwInfo, this.m_auermusic_Path);
                }
                if (this.m_current_player_type == MimeType.MP3DOWNLOAD)
                {
                    // The reported size is the length of the file on disk, sent together with its
                    // download URL.
                    FileInfo fif = new FileInfo(tmpdwInfo.strFileDir + "\\" + tmpdwInfo.strFileName);
                    if (fif.Exists)
                    {
                        string strFilesize = fif.Length.ToString();
                        // A report that fails must not stop the download from finishing here.
                        try
                        {
                            this.SendtoAuer_DownloadOK(strFilesize, tmpdwInfo.strFileUrl);
                        }
                        catch (Exception exception)
                        {
                            Console.WriteLine(exception.ToString());
                        }
                    }
                }

                if (this._Download_Success_Event != null)
                {
                    this._Download_Success_Event(sDwInfo.strId);
                }
            }
        }

        /// <summary>
        /// On button 1 of the install prompt, opens an in-app browser at a fixed page above the
        /// main canvas and starts a one-second poll for the reader; any other answer does nothing.
        /// </summary>
        private void msgbox_clickEvent(int i)
        {
            if(i==1)
            {
                string strurl = "http://www.adobe.com/products/digitaleditions/adb_web_library.swf";
                mbw_adobe = new MyBrower(strurl);
                mbw_adobe.closeEvent += new CloseDelegate(mbw_closeEvent);
                this.main_win.main_canvas.Children.Add(mbw_adobe);
                // Z-index 100 keeps the browser above this panel, which rises only to 10 when
                // expanded.
                Panel.SetZIndex(mbw_adobe, 100);
                Canvas.SetLeft(mbw_adobe, 11f);
                mbw_adobe.Visibility = Visibility.Visible;
                b_browser_closed = false;
                Ckeck_Process_Timer = new DispatcherTimer();
                Ckeck_Process_Timer.Interval = new TimeSpan(0, 0, 0, 1);
                Ckeck_Process_Timer.Tick += new EventHandler(Ckeck_Process_Thread);
                Ckeck_Process_Timer.Start();
            }
        }

        /// <summary>
        /// Returns focus to the main window and tells the process poll that the browser is gone.
        /// </summary>
        private void mbw_closeEvent()
        {
            if (this.main_win != null)
			{
                this.main_win.Focus();
			}
            b_browser_closed = true;
        }

        /// <summary>
        /// Each tick looks for the reader process. With no process and the browser closed, it stops
        /// polling and tries the reader once. With no process and the browser still open, it keeps
        /// trying to start the reader, and on the first success it closes the browser and stops.
        /// With a process present, it waits for the reader's window, then stops, opens the file and
        /// starts watching the manifest. Every error is swallowed, so a failed tick just waits for
        /// the next one.
        /// </summary>
        private void Ckeck_Process_Thread(object source, EventArgs e)
        {
            try
            {
                Process[]  Plist=Process.GetProcessesByName("digitaleditions");
                if(Plist.Length==0)
                {
                    if(b_browser_closed)
                    {
                        Ckeck_Process_Timer.Stop();
                        string AdobeInstallPath = RegistryOperations.GetKeyVauleFromReg("software\\Adobe\\Digital Editions", "InstallPath");
                        bool b_openAdobe = false;
                        if (AdobeInstallPath != "")
                        {
                            try
                            {
                                Process.Start("\"" + AdobeInstallPath + "\"", "\"" + this.m_save_Path + this.m_fileName + "\"");
                                b_openAdobe = true;
                            }
                            catch
                            {
                                b_openAdobe = false;
                            }
                            if (b_openAdobe)
                            {
                                this.Adobe_Download_Epub();
                            }
                        }
                    }
                    else
                    {
                        string AdobeInstallPath = RegistryOperations.GetKeyVauleFromReg("software\\Adobe\\Digital Editions", "InstallPath");
                        bool b_openAdobe = false;
                        if (AdobeInstallPath != "")
                        {
                            try
                            {
                                Process.Start("\"" + AdobeInstallPath + "\"", "\"" + this.m_save_Path + this.m_fileName + "\"");
                                b_openAdobe = true;
                                this.mbw_adobe.CloseBrowser(); 
                                Ckeck_Process_Timer.Stop();
                            }
                            catch
                            {
                                b_openAdobe = false;                               
                            }
                            if (b_openAdobe)
                            {
                                this.Adobe_Download_Epub();
                            }
                        }
                    }
                }
                else if(Plist.Length>0)
                {
                    // FindWindow gives a positive handle only once a window with this class and
                    // title exists; until then the poll keeps running.
                    int AdobeDEFlag = OneInstance.OneInstance.FindWindow("ShockwaveFlash","Adobe Digital Editions");
                    if (AdobeDEFlag > 0)
                    {
                        Ckeck_Process_Timer.Stop();
                        string AdobeInstallPath = RegistryOperations.GetKeyVauleFromReg("software\\Adobe\\Digital Editions", "InstallPath");
                        Process.Start("\"" + AdobeInstallPath + "\"", "\"" + this.m_save_Path + this.m_fileName + "\"");
                        this.Adobe_Download_Epub();
                        if (!b_browser_closed)
                        {
                            this.mbw_adobe.CloseBrowser();
                        }
                    }                    
                }
            }
            catch
            {               
            }
        }

        /// <summary>
        /// Fills acsm_item from the downloaded .acsm file. It then fills any empty creator,
        /// publisher or identifier from the content attributes author or creator, publisher and
        /// isbn, comparing names in lower case; when several match, the last wins. get_record_xml
        /// reads on until a de:contentRecord end tag or the end of input, so values may come from
        /// anywhere after the metadata start tag, not only from inside it.
        /// </summary>
        private void read_acsm_file()
        {
            if (File.Exists(this.m_save_Path + this.m_fileName))
            {
                // ReadWrite sharing lets the read succeed even while another handle still has the
                // file open for writing.
                FileStream fs = new FileStream(this.m_save_Path + this.m_fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                XmlTextReader oxmlreader = new XmlTextReader(fs);
                // A null XmlResolver stops the reader from fetching external DTDs or entities the
                // file refers to.
                oxmlreader.XmlResolver = null;
                while (oxmlreader.Read())
                {
                    if ((oxmlreader.NodeType == XmlNodeType.Element) && (string.Compare(oxmlreader.Name.ToString(), "metadata") == 0))
                    {
                        this.acsm_item = this.get_record_xml(oxmlreader);
                    }
                }
                if (oxmlreader != null)
                {
                    oxmlreader.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
            if (this.acsm_item.creator == "")
            {
                for (int i = 0; i < this.m_contentdata.AttrList.Count; i++)
                {
                    if ((((AttrItem)this.m_contentdata.AttrList[i]).AttrName.ToLower() == "author") || (((AttrItem)this.m_contentdata.AttrList[i]).AttrName.ToLower() == "creator"))
                    {
                        this.acsm_item.creator = ((AttrItem)this.m_contentdata.AttrList[i]).AttrValue;
                    }
                }
            }
            if (this.acsm_item.publisher == "")
            {
                for (int i = 0; i < this.m_contentdata.AttrList.Count; i++)
                {
                    if (((AttrItem)this.m_contentdata.AttrList[i]).AttrName.ToLower() == "publisher")
                    {
                        this.acsm_item.publisher = ((AttrItem)this.m_contentdata.AttrList[i]).AttrValue;
                    }
                }
            }
            if (this.acsm_item.identifier == "")
            {
                for (int i = 0; i < this.m_contentdata.AttrList.Count; i++)
                {
                    if (((AttrItem)this.m_contentdata.AttrList[i]).AttrName.ToLower() == "isbn")
                    {
                        this.acsm_item.identifier = ((AttrItem)this.m_contentdata.AttrList[i]).AttrValue;
                    }
                }
            }

        }

        /// <summary>
        /// Replaces Record_List with the content records of manifest.xml, found in a fixed
        /// subfolder of the user's Personal folder, skipping records without a local path. A
        /// missing file leaves the list empty, which the poll sees as zero records.
        /// </summary>
        private void read_manifest_file()
        {
            this.Record_List = new ArrayList();
            if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\My Digital Editions\\manifest.xml"))
            {
                StreamReader fs = new StreamReader(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\My Digital Editions\\manifest.xml");
                XmlTextReader oxmlreader = new XmlTextReader(fs);
                while (oxmlreader.Read())
                {
                    if ((oxmlreader.NodeType == XmlNodeType.Element) && (string.Compare(oxmlreader.Name.ToString(), "de:contentRecord") == 0))
                    {
                        RecordItem item = this.get_record_xml(oxmlreader);
                        if (item.localPath != "")
                        {
                            this.Record_List.Add(item);
                        }
                    }
                }
                if (oxmlreader != null)
                {
                    oxmlreader.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }           
        }

        /// <summary>
        /// Reads forward from the current position and copies the text of dc:title, dc:creator or
        /// dc:author, dc:publisher, dc:identifier and de:localPath into one RecordItem; a later tag
        /// of the same name overwrites an earlier one. It returns at a de:contentRecord end tag, at
        /// the end of input, or on a read error, always with what it has so far and never null. For
        /// &lt;dc:title&gt;Dune&lt;/dc:title&gt; the reader steps onto the text node and title
        /// becomes Dune.
        /// </summary>
        private RecordItem get_record_xml(XmlTextReader oxmlreader)
        {            
            RecordItem item = new RecordItem();
            if (oxmlreader == null)
            {
                return item;
            }
            try
            {
                while (oxmlreader.Read())
                {
                    switch (oxmlreader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // Empty elements have no text node to step onto, so they are skipped.
                            if (!oxmlreader.IsEmptyElement)
                            {
                                if (string.Compare(oxmlreader.Name, "dc:title") == 0)
                                {
                                    oxmlreader.Read();
                                    item.title= oxmlreader.Value;
                                }
                                else if (string.Compare(oxmlreader.Name, "dc:creator") == 0)
                                {
                                    oxmlreader.Read();
                                    item.creator= oxmlreader.Value;
                                }
                                else if (string.Compare(oxmlreader.Name, "dc:author") == 0)
                                {
                                    oxmlreader.Read();
                                    item.creator = oxmlreader.Value;
                                }
                                else if (string.Compare(oxmlreader.Name, "dc:publisher") == 0)
                                {
                                    oxmlreader.Read();
                                    item.publisher = oxmlreader.Value;
                                }
                                else if (string.Compare(oxmlreader.Name, "dc:identifier") == 0)
                                {
                                    oxmlreader.Read();
                                    item.identifier = oxmlreader.Value;
                                }
                                else if (string.Compare(oxmlreader.Name, "de:localPath") == 0)
                                {
                                    oxmlreader.Read();
                                    item.localPath = oxmlreader.Value;
                                }
                            }
                            continue;

                        // Other end tags are passed over; only the record's own end tag finishes
                        // the item.
                        case XmlNodeType.EndElement:
                            if (string.Compare(oxmlreader.Name, "de:contentRecord") != 0)
                            {
                                continue;
                            }
                            return item;
                    }
                }
            }
            catch
            {
                return item;
            }
            return item;
        }

        /// <summary>
        /// Each tick rereads the manifest. If it gained records, only the newest one is tested
        /// against acsm_item: the identifier parts after the last colon must be equal with a
        /// non-empty .acsm identifier, or bMatched must agree. On a match the poll stops, the book
        /// is copied into the content folder as .epub, recorded in the user's history, and
        /// Download_Success_Event is raised. If the reader process exits first, polling stops with
        /// nothing recorded; errors are swallowed.
        /// </summary>
        private void Ckeck_Adobe_Download_Thread(object source, EventArgs e)
        {
            try
            {
                Process[] Plist = Process.GetProcessesByName("digitaleditions");
                if (Plist.Length == 0)
                {
                    this.Ckeck_Adobe_Download_Timer.Stop();
                }
                else if (Plist.Length > 0)
                {
                    // The previous list is copied before read_manifest_file replaces it;
                    // Adobe_Download_Epub supplies the first baseline. A new record that does not
                    // match becomes part of the baseline and is not tested again.
                    ArrayList list_old = (ArrayList)this.Record_List.Clone();
                    this.read_manifest_file();
                    if (this.Record_List.Count > list_old.Count)
                    {
                        Log.Debug(Log.GetLineNum(), "manifest isbn:" + ((RecordItem)this.Record_List[this.Record_List.Count - 1]).identifier.Substring(((RecordItem)this.Record_List[Record_List.Count - 1]).identifier.LastIndexOf(":") + 1));
                        Log.Debug(Log.GetLineNum(), "attribute isbn:" + this.acsm_item.identifier.Substring(this.acsm_item.identifier.LastIndexOf(":") + 1));
                        // urn:isbn:1234567890123 and isbn:1234567890123 both reduce to
                        // 1234567890123 and match; an identifier without a colon is compared
                        // whole, since LastIndexOf gives -1 and the substring starts at 0.
                        if ((((RecordItem)this.Record_List[this.Record_List.Count - 1]).identifier.Substring(((RecordItem)this.Record_List[this.Record_List.Count - 1]).identifier.LastIndexOf(":") + 1) == this.acsm_item.identifier.Substring(this.acsm_item.identifier.LastIndexOf(":") + 1) && this.acsm_item.identifier != "") || this.bMatched(((RecordItem)this.Record_List[this.Record_List.Count - 1]), this.acsm_item))
                        {
                            this.Ckeck_Adobe_Download_Timer.Stop();
                            string source_path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\My Digital Editions\\" + ((RecordItem)this.Record_List[this.Record_List.Count - 1]).localPath;
                            // Removing acsm\ moves the target from the acsm folder up to the
                            // provider folder, and the extension becomes .epub, so
                            // ...\Books\acsm\title.acsm gives ...\Books\title.epub. An existing
                            // file there is overwritten.
                            string target_path = this.m_save_Path.Replace("acsm\\", "")+ this.m_fileName.Replace(".acsm", ".epub");
                            File.Copy(source_path, target_path, true);
                            DWFILEINFO tmpdwInfo = new DWFILEINFO
                            {
                                strFileDir = this.m_sDwInfo.Save_Path.Replace("acsm\\", ""),
                                strFileName = this.m_sDwInfo.FileName.Replace(".acsm", ".epub"),
                                strFileUrl = this.m_sDwInfo.Url_Path,
                                strId = this.m_sDwInfo.strId
                            };
                            this.m_auermusic_Path = CommonStringPath.commonpath + this.main_win.UserManager.m_UserId + "\\DownloadHislist.xml";
                            LocalXmlManager.AddAnItemToContentList(tmpdwInfo, this.m_auermusic_Path);
                            if (this._Download_Success_Event != null)
                            {
                                this._Download_Success_Event(this.m_sDwInfo.strId);
                            }
                        }
                    }

                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Fuzzy match between a manifest record and the .acsm data. First, some word of the
        /// record's local path or title must equal a word of the content's title attribute (the
        /// last one found, empty if none) or of the content name. Then some word of the creators or
        /// of the publishers must also match. Any error, such as a null field reaching bContains,
        /// gives false.
        /// </summary>
        private bool bMatched(RecordItem manifest, RecordItem acsm)
        {
            try
            {
                string contentname = "";
                for (int i = 0; i < this.m_contentdata.AttrList.Count; i++)
                {
                    if (((AttrItem)this.m_contentdata.AttrList[i]).AttrName.ToLower() == "title")
                    {
                        contentname = ((AttrItem)this.m_contentdata.AttrList[i]).AttrValue;
                    }
                }
                Log.Debug(Log.GetLineNum(), "attribute title:" + contentname);
                string spname = this.m_contentdata.Name;
                Log.Debug(Log.GetLineNum(), "content name:" + spname);
                string localpath = manifest.localPath;
                Log.Debug(Log.GetLineNum(), "manifest localepath:" + localpath);
                string manifesttitle = manifest.title;
                Log.Debug(Log.GetLineNum(), "manifest title:" + manifesttitle);
                if ((this.bContains(localpath, contentname) || this.bContains(localpath, spname)) || (this.bContains(manifesttitle, contentname) || this.bContains(manifesttitle, spname)))
                {
                    Log.Debug(Log.GetLineNum(), "manifest creator:" + manifest.creator);
                    Log.Debug(Log.GetLineNum(), "attribute creator:" + acsm.creator);
                    Log.Debug(Log.GetLineNum(), "manifest publisher:" + manifest.publisher);
                    Log.Debug(Log.GetLineNum(), "attribute publisher:" + acsm.publisher);
                    if (this.bContains(manifest.creator, acsm.creator) || this.bContains(manifest.publisher, acsm.publisher))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True when some word of source equals a word of target, ignoring case. Words are the runs
        /// of ASCII letters and digits left after every other character becomes a space. For source
        /// "Dune: Messiah" and target "messiah.epub", Messiah meets messiah. Empty source words are
        /// skipped, so a source without letters or digits never matches.
        /// </summary>
        private bool bContains(string source,string target)
        {
            source = System.Text.RegularExpressions.Regex.Replace(source, @"[^A-Za-z0-9]", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            string[] keyword_s = source.Split(" ".ToCharArray());
            target = System.Text.RegularExpressions.Regex.Replace(target, @"[^A-Za-z0-9]", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            string[] keyword_t = target.Split(" ".ToCharArray());
            if (keyword_s != null && keyword_t != null)
            {
                foreach (string word_s in keyword_s)
                {
                    if (word_s != "")
                    {
                        foreach (string word_t in keyword_t)
                        {
                            if (word_s.ToLower() == word_t.ToLower())
                            {
                                Log.Debug(Log.GetLineNum(), word_s + " Equals " + word_t);
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes dir and everything under it depth first, clearing a read-only attribute before
        /// each file is deleted. The folder must exist, because listing a missing folder throws;
        /// AddtoDownload checks this first.
        /// </summary>
        public static void DeleteFolder(string dir)
        {
            foreach (string d in Directory.GetFileSystemEntries(dir))
            {
                if (File.Exists(d))
                {
                    FileInfo fi = new FileInfo(d);
                    if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fi.Attributes = FileAttributes.Normal;
                    File.Delete(d); //直接删除其中的文件    
                }
                else
                {
                    DeleteFolder(d);        //递归删除子文件夹
                }
            }
            Directory.Delete(dir);          //删除已空文件夹  
        }

        /// <summary>
        /// Reads the manifest once as the baseline and only then starts the one-second poll, so a
        /// record counts as new only if it appears after the reader was opened.
        /// </summary>
        private void Adobe_Download_Epub()
        {
            this.read_manifest_file();
            this.Ckeck_Adobe_Download_Timer = new DispatcherTimer();
            this.Ckeck_Adobe_Download_Timer.Interval = new TimeSpan(0, 0, 0, 1);
            this.Ckeck_Adobe_Download_Timer.Tick += new EventHandler(this.Ckeck_Adobe_Download_Thread);
            this.Ckeck_Adobe_Download_Timer.Start();
        }

        /// <summary>
        /// Thread entry for extraction; the argument must be a DWFILEINFO, and the archive path is
        /// its folder and name joined by a backslash.
        /// </summary>
        public void Start_UnZip_Thread(object ParObject)
        {
            DWFILEINFO dwfileinfo = (DWFILEINFO)ParObject;
            this.UnZipFile(dwfileinfo.strFileDir + "\\" + dwfileinfo.strFileName, this.main_win);
        }

        /// <summary>
        /// Extracts the archive into a folder next to it that has the archive's name minus its
        /// extension, then deletes the archive. It runs on a worker thread and reports only through
        /// ProcessUnzip and int_upzip_status, which the UI timer reads: 100 and 2 on success, or -1
        /// on any failure, which RefreshProgress treats as an error.
        /// </summary>
        public bool UnZipFile(string zipFilePath, MainWindow main_win)
        {
            try
            {
                if (!File.Exists(zipFilePath))
                {
                    Console.WriteLine("Cannot find file '{0}'", zipFilePath);
                    this.ProcessUnzip = -1.0;
                    return false;
                }
                // Everything from the last dot on is cut, so C:\dl\pack.zip extracts into
                // C:\dl\pack\.
                string extractPath = zipFilePath.Remove(zipFilePath.LastIndexOf("."), zipFilePath.Length - zipFilePath.LastIndexOf(".")) + "\\";
                Directory.CreateDirectory(extractPath);
                // Normalised root with exactly one trailing backslash, used as the prefix in
                // IsUnderFolder.
                string extractRoot = Path.GetFullPath(extractPath).TrimEnd('\\') + "\\";
                string directoryName = "";
                using (ZipInputStream s = new ZipInputStream(File.OpenRead(zipFilePath)))
                {
                    ZipEntry theEntry;
                    while ((theEntry = s.GetNextEntry()) != null)
                    {
                        Console.WriteLine(theEntry.Name);
                        directoryName = extractPath + Path.GetDirectoryName(theEntry.Name);
                        string fileName = Path.GetFileName(theEntry.Name);
                        if (!IsUnderFolder(extractRoot, directoryName))
                        {
                            continue;
                        }
                        if (directoryName.Length > 0)
                        {
                            Directory.CreateDirectory(directoryName);
                        }

                        // Directory entries have no file name; their folder was created above and
                        // no file is written.
                        if (fileName != string.Empty)
                        {
                            using (FileStream s1 = File.Create(directoryName + "\\" + fileName))
                            {
                                // Copies the entry in 2048-byte chunks until Read returns nothing
                                // more.
                                int size = 0x800;
                                byte[] data = new byte[0x800];
                                while (true)
                                {
                                    size = s.Read(data, 0, data.Length);
                                    if (size <= 0)
                                    {
                                        break;
                                    }
                                    s1.Write(data, 0, size);
                                    this.int_upzip_status = 1;
                                    // Both lengths are long, so the quotient is a whole number: an
                                    // output shorter than the stream's Length gives 0 and thus 95,
                                    // an equal one gives 1 and thus 100.
                                    this.ProcessUnzip = (s1.Length / s.Length) * 5 + 95;
                                }
                            }
                        }
                    }
                }
                // The path was built as folder + backslash + name, so a folder already ending in a
                // backslash gives a doubled one; it is collapsed before the delete.
                if (zipFilePath.Contains(@"\\"))
                {
                    zipFilePath = zipFilePath.Replace(@"\\", @"\");
                }
                if (System.IO.File.Exists(zipFilePath))
                {
                    System.IO.File.Delete(zipFilePath);
                }
                this.ProcessUnzip = 100.0;
                this.int_upzip_status = 2;
                return true;
            }
            catch
            {
                this.ProcessUnzip = -1.0;
                return false;
            }
        }

        /// <summary>
        /// True when path, normalised and given a trailing backslash, starts with root, ignoring
        /// case; the root itself counts as inside. The added backslash stops C:\dl\pack2 from
        /// passing as inside C:\dl\pack\.
        /// </summary>
        private static bool IsUnderFolder(string root, string path)
        {
            string full = Path.GetFullPath(path).TrimEnd('\\') + "\\";
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// POSTs the file size and download URL as a UTF-8 form body to a fixed report address and
        /// logs the text reply. It runs synchronously on the caller's thread, and network errors go
        /// to the caller, which catches them.
        /// </summary>
        private void SendtoAuer_DownloadOK(string filesize, string downloadurl)
        {
            string postString = "fsize=" + filesize + "&url=" + downloadurl;
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] postData = encoding.GetBytes(postString);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://www.musicreport.example/report.aspx");
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = postData.Length;
            Stream newStream = request.GetRequestStream();
            newStream.Write(postData, 0, postData.Length);
            newStream.Close();
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.Default);
            string result = sr.ReadToEnd();
            Console.WriteLine(result);
        }

        /// <summary>
        /// Rebinds a button's art, choosing by the sender's type name. An Image gets the new
        /// binding and a Label is left alone. Any other sender gets the binding on a new Image that
        /// is not on screen, so nothing visible changes.
        /// </summary>
        private void changeImagesoure(object sender, string strnew)
        {
            Type senderType;
            System.Windows.Controls.Image img2 = new System.Windows.Controls.Image();
            senderType = sender.GetType();
            if (senderType.Name == "Image")
            {
                img2 = (System.Windows.Controls.Image)sender;
            }
            else if (senderType.Name == "Label")
            {
                return;
            }
            if (img2 != null)
            {
                new SetImgBinding(strnew, img2);
            }
        }

        /// <summary>
        /// Empties the queue in memory and removes each item's canvas from dwWatingList; the
        /// running download carries on. The panel hides only if the worker thread has ended.
        /// </summary>
        public void ClearAllWatingItems()
        {
            try
            {
                // Walks from the end while removing canvases; the list itself is cleared after the
                // loop.
                for (int i = this.m_waitinglist.Count; i > 0; i--)
                {
                    DWFILEINFO tmpdwfile = (DWFILEINFO)this.m_waitinglist[i - 1];
                    this.dwWatingList.Children.Remove(tmpdwfile.thiscanvas);
                }
                this.m_waitinglist.Clear();
                if (!this.dftInfo.bIsThreadAlive())
                {
                    this.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }
        }

        /// <summary>
        /// Cancels the running download when the clear button is released after
        /// img_clear_cur_MouseDown set m_bImg_Del and no MouseLeave cleared it. It stops worker and
        /// timer, resets the bar, deletes the partial file named after the target plus .tmp, and
        /// moves on to the next queued item.
        /// </summary>
        private void onCancleClicked(object sender, MouseButtonEventArgs e)
        {
            if (this.m_bImg_Del)
            {
                this.m_bImg_Del = false;
                // The press flag is already cleared, so a release on an idle panel still uses up
                // the press.
                if (this.m_bIsDownloadStoped)
                {
                    return;
                }
                try 
                {
                    this.changeImagesoure(sender, "Rows[6][8]");
                    this.dftInfo.Stop();
                    this.m_bIsDownloadStoped = true;
                    this.myTimer.Stop();
                    this.tb_download_per.Text = "0%";
                    this.img_progress_left.Visibility = Visibility.Collapsed;
                    this.img_progress_mid.Visibility = Visibility.Collapsed;
                    this.img_progress_right.Visibility = Visibility.Collapsed;
                    // File.Delete does not throw for an absent file, so this also works when no
                    // .tmp file was ever written.
                    File.Delete(this.dftInfo.Save_Path + this.dftInfo.FileName + ".tmp");
                    this.downWaitingItems();
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception.ToString());
                }
            }
        }

        /// <summary>
        /// First half of the clear button's click: records the press and shows the pressed art.
        /// </summary>
        private void img_clear_cur_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.m_bImg_Del)
            {
                this.m_bImg_Del = true;
                try
                {
                    this.changeImagesoure(sender, "Rows[6][8]");
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Leaving the button drops a pending press and restores the normal art.
        /// </summary>
        private void img_clear_cur_MouseLeave(object sender, MouseEventArgs e)
        {
            this.m_bImg_Del = false;
            try
            {
                this.changeImagesoure(sender, "Rows[7][8]");
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }
        }

        /// <summary>
        /// Clears the queue view and list and cancels the running download the same way as
        /// onCancleClicked; downWaitingItems then finds nothing queued and hides the panel once the
        /// worker thread is gone. While no download runs it returns at once and leaves the queue in
        /// place.
        /// </summary>
        private void ThreePicButton_Click_DELALL(object sender, RoutedEventArgs e)
        {
            if (this.m_bIsDownloadStoped)
            {
                return;
            }
            
            try
            {
                this.dwWatingList.Children.Clear();
                this.m_waitinglist.Clear();
                this.dftInfo.Stop();
                this.m_bIsDownloadStoped = true;
                this.myTimer.Stop();
                this.tb_download_per.Text = "0%";
                this.img_progress_left.Visibility = Visibility.Collapsed;
                this.img_progress_mid.Visibility = Visibility.Collapsed;
                this.img_progress_right.Visibility = Visibility.Collapsed;
                File.Delete(this.dftInfo.Save_Path + this.dftInfo.FileName + ".tmp");
                this.downWaitingItems();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }
        }

        /// <summary>
        /// Press on the pause button: records the press and shows the pressed art for the current
        /// pause or resume state; the toggle happens on MouseUp.
        /// </summary>
        private void onPauseClicked(object sender, MouseButtonEventArgs e)
        {
            if (!this.m_bImg_Pause)
            {
                this.m_bImg_Pause = true;
                try
                {
                    if (this.m_bPausePic)
                    {
                        changeImagesoure(sender, "Rows[13][8]");
                    }
                    else
                    {
                        changeImagesoure(sender, "Rows[16][8]");
                    }
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Leaving drops a pending press and restores the idle art for the current state.
        /// </summary>
        private void img_pause_cur_MouseLeave(object sender, MouseEventArgs e)
        {
            this.m_bImg_Pause = false;
            try
            {
                if (this.m_bPausePic)
                {
                    changeImagesoure(sender, "Rows[14][8]");
                }
                else
                {
                    changeImagesoure(sender, "Rows[17][8]");
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }
        }

        /// <summary>
        /// Hover art, again chosen by the current pause or resume state.
        /// </summary>
        private void img_pause_cur_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                if (this.m_bPausePic)
                {
                    changeImagesoure(sender, "Rows[15][8]");
                }
                else
                {
                    changeImagesoure(sender, "Rows[18][8]");
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }
        }
        /// <summary>
        /// Toggles pause. From the paused or failed state it resumes: a worker that reported a
        /// disconnect is rebuilt by RestartDownload, otherwise the worker is resumed and checked
        /// once more after a 250 ms wait. From the running state it suspends the worker and stops
        /// the timer. While extraction is under way (int_upzip_status not 0), the worker is left
        /// alone and only the timer stops or starts.
        /// </summary>
        private void img_pause_cur_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.m_bImg_Pause)
            { 
                this.m_bImg_Pause = false;
                if (this.m_bIsDownloadStoped)
                {
                    return;
                }
                Console.WriteLine("pause");
                try
                {
                    if (this.m_bIdentify)
                    {
                        this.m_bIdentify = false;
                        this.m_bPausePic = true;
                        changeImagesoure(sender, "Rows[14][8]");
                        if (this.dftInfo.bDisConnect && (this.int_upzip_status == 0))
                        {
                            this.RestartDownload();
                        }
                        else
                        {
                            if (this.int_upzip_status == 0)
                            {
                                this.dftInfo.Resume();
                            }
                            this.myTimer.Start();
                            // The sleep runs on the UI thread, and a disconnect the worker raises
                            // within it is caught by the test below instead of on a later tick.
                            Thread.Sleep(250);
                            if (this.dftInfo.bDisConnect && (this.int_upzip_status == 0))
                            {
                                this.RestartDownload();
                            }
                        }

                        bool b_con = this.isConnectInternet();
                        this.RefreshShowDownError(!b_con);
                        // With no connection, -1 makes the next tick show the error box.
                        if (!b_con)
                        {
                            this.dftInfo.ProcessDownLoad = -1;
                        }
                    }
                    else
                    {
                        this.m_bIdentify = true;
                        this.m_bPausePic = false;
                        changeImagesoure(sender, "Rows[17][8]");
                        if (this.int_upzip_status == 0)
                        {
                            this.dftInfo.Suspend();
                        }
                        this.myTimer.Stop();
                    }
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception.ToString());
                }           
            }
        }

        /// <summary>
        /// Hover art for the clear button.
        /// </summary>
        private void img_clear_cur_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                this.changeImagesoure(sender, "Rows[8][8]");
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }
        }

        /// <summary>
        /// Resumes like the pause button, but without the extraction check. In every state it then
        /// re-tests the connection, showing the error mark and setting progress to -1 when the
        /// connection is down.
        /// </summary>
        private void ThreePicButton_Click_Refresh(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.m_bIdentify)
                {
                    this.m_bIdentify = false;
                    this.m_bPausePic = true;
                    new SetImgBinding("Rows[14][8]", this.img_pause_cur);
                    if (this.dftInfo.bDisConnect)
                    {
                        this.RestartDownload();
                    }
                    else
                    {
                        this.dftInfo.Resume();
                        this.myTimer.Start();
                        Thread.Sleep(250);
                        if (this.dftInfo.bDisConnect)
                        {
                            this.RestartDownload();
                        }
                    }
                }
                bool b_con = this.isConnectInternet();
                this.RefreshShowDownError(!b_con);
                if (!b_con)
                {
                    this.dftInfo.ProcessDownLoad = -1;
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }
        }

        /// <summary>
        /// Duplicates are found by URL alone, against the running download and every queued item.
        /// </summary>
        private bool IsURLExist(DWFILEINFO tmpInfo)
        {
            if (this.m_current_url == tmpInfo.strFileUrl)
            {
                return true;
            }
            foreach (DWFILEINFO dwtmp in this.m_waitinglist)
            {
                if (dwtmp.strFileUrl == tmpInfo.strFileUrl)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends the item and rebuilds the view. RefreshWaitingListShow makes a fresh canvas for
        /// every item, and that canvas is the one left in thiscanvas. If CreatCanvas throws, the
        /// item is logged and not added.
        /// </summary>
        private void AddToWatingList(DWFILEINFO tmpInfo)
        {
            try
            {
                this.CreatCanvas(tmpInfo);
                this.m_waitinglist.Add(tmpInfo);
                this.RefreshWaitingListShow();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }
        }

        /// <summary>
        /// Builds one queue row: the display name, a 260-wide separator line, a delete icon and a
        /// hidden warning image, all placed by margins inside a Canvas. The icon's Uid holds the
        /// item's id for onWaitingItemDelClicked, and the canvas and warning image are stored back
        /// into the item.
        /// </summary>
        private Canvas CreatCanvas(DWFILEINFO tmpInfo)
        {
            int YCurrentPos = 2;
            int Ytmpcan = 26;
            int ytmp = 1;
            int tmptbtext = 6;

            TextBlock txbDownload = new TextBlock();
            txbDownload.Text = tmpInfo.strShowFileName;
            txbDownload.Width = 164.0;
            txbDownload.Margin = new Thickness(32, tmptbtext, 47, 24);
            // The style is a resource reference, resolved against the main window's resources
            // attached on the next line.
            txbDownload.SetResourceReference(FrameworkElement.StyleProperty, "textblock_normal");
            txbDownload.Resources = this.main_win.resource;
            
            Image imgprogessline = new Image();
            new SetImgBinding("Rows[26][1]", imgprogessline);
            imgprogessline.Stretch = Stretch.Fill;
            imgprogessline.Width = 260.0;
            imgprogessline.Height = 2.0;
            imgprogessline.Margin = new Thickness(0.0, Ytmpcan, 100.0, (Ytmpcan + 1));
            
            Image imghisdel = new Image();
            new SetImgBinding("Rows[7][8]", imghisdel);
            imghisdel.Uid = tmpInfo.strId;
            imghisdel.MouseDown += new MouseButtonEventHandler(this.hisDel_MouseDown);
            // Deleting follows the same press-then-release pattern as the panel's buttons, through
            // m_bImg_Waitinglist_Del.
            imghisdel.MouseUp += new MouseButtonEventHandler(this.onWaitingItemDelClicked);
            imghisdel.MouseEnter += new MouseEventHandler(this.hisDel_MouseEnter);
            imghisdel.MouseLeave += new MouseEventHandler(this.hisDel_MouseLeave);
            imghisdel.Stretch = Stretch.None;
            // At its natural size the 1x1 skin art is a dot: the delete takes the 16x16 box that
            // img_clear_cur, with the same art, has.
            imghisdel.Stretch = Stretch.Uniform;
            imghisdel.Width = 16;
            imghisdel.Height = 16;
            imghisdel.Margin = new Thickness(228, ytmp, 247, (ytmp + 19));

 
            Image imgwaring = new Image();
            new SetImgBinding("Rows[38][1]", imgwaring);
            imgwaring.Stretch = Stretch.None;
            imgwaring.Visibility = Visibility.Collapsed;
            imgwaring.Margin = new Thickness(0.0, 2.0, 0.0, 0.0);
            
            Canvas can = new Canvas();
            can.Margin = new Thickness(0, YCurrentPos, 280.0, (YCurrentPos + 26));
            can.Children.Add(imgprogessline);
            can.Children.Add(txbDownload);
            can.Children.Add(imghisdel);
            can.Children.Add(imgwaring);
            can.DragOver += new DragEventHandler(this.hisCanvas_DragOver);
            can.PreviewDragEnter += new DragEventHandler(this.hisCanvas_PreviewDragEnter);
            tmpInfo.thiscanvas = can;
            tmpInfo.warimg = imgwaring;
            return can;
        }

        /// <summary>
        /// Press on a queue row's delete icon records the press; enter and leave below swap hover
        /// and normal art, and leaving also drops the press.
        /// </summary>
        private void hisDel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.m_bImg_Waitinglist_Del)
            {
                this.m_bImg_Waitinglist_Del = true;
                try
                {
                    this.changeImagesoure(sender, "Rows[6][8]");
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception.ToString());
                }
            }
        }

        private void hisDel_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                this.changeImagesoure(sender, "Rows[8][8]");
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }
        }

        private void hisDel_MouseLeave(object sender, MouseEventArgs e)
        {
            this.m_bImg_Waitinglist_Del = false;
            try
            {
                this.changeImagesoure(sender, "Rows[7][8]");
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }
        }

        /// <summary>
        /// The drag handlers on queue rows only write to the log; no drop is handled here.
        /// </summary>
        private void hisCanvas_PreviewDragEnter(object sender, DragEventArgs e)
        {
            Console.WriteLine("I'm draged");
        }

        private void hisCanvas_DragOver(object sender, DragEventArgs e)
        {
            Console.WriteLine("I'm draged");
        }

        /// <summary>
        /// Starts the head of the queue: its fields become the latest item, and it leaves the view,
        /// the list and the waiting-list file before creatadownload runs it. Every caller marks the
        /// panel idle first, so creatadownload starts the item instead of queueing it again. With
        /// an empty queue, the panel hides once the worker thread has ended.
        /// </summary>
        private void downWaitingItems()
        {
            if (this.m_waitinglist.Count != 0)
            {
                Console.WriteLine("Downwaitlitems__________DE_________");
                DWFILEINFO tmpInfo = (DWFILEINFO)this.m_waitinglist[0];        
                this.m_url_Path = tmpInfo.strFileUrl;
                this.m_save_Path = tmpInfo.strFileDir;
                this.m_fileName = tmpInfo.strFileName;
                this.m_spcontentid = tmpInfo.strId;
                this.m_show_filename = tmpInfo.strShowFileName;
                this.dwWatingList.Children.Remove(tmpInfo.thiscanvas);
                this.m_waitinglist.RemoveAt(0);
                // The entry also leaves the saved waiting list, so ReadWaitingList will not bring
                // it back.
                LocalXmlManager.DeleteAnWatingItemFromfile(tmpInfo.strId, this.m_defaultxmlUrl);
                this.RefreshWatingListDisplay(false);
                this.creatadownload();
            }
            else
            {
                try
                {
                    if (!this.dftInfo.bIsThreadAlive())
                    {
                        this.Visibility = Visibility.Collapsed;
                    }
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception.ToString());
                }
            }
        }

        /// <summary>
        /// After hisDel_MouseDown recorded a press, removes the queued items whose id equals the
        /// released icon's Uid from the list and from the waiting-list file, then rebuilds the
        /// view.
        /// </summary>
        private void onWaitingItemDelClicked(object sender, MouseButtonEventArgs e)
        {
            if (this.m_bImg_Waitinglist_Del)
            {
                this.m_bImg_Waitinglist_Del = false;
                System.Windows.Controls.Image oimg_waitlist_del = (System.Windows.Controls.Image)sender;
                string ouid = oimg_waitlist_del.Uid;
                for (int i = 0; i < this.m_waitinglist.Count; i++)
                {
                    DWFILEINFO dtmpinfo = (DWFILEINFO)this.m_waitinglist[i];
                    if (dtmpinfo.strId == ouid)
                    {
                        this.dwWatingList.Children.Remove(dtmpinfo.thiscanvas);
                        this.m_waitinglist.RemoveAt(i);
                        LocalXmlManager.DeleteAnWatingItemFromfile(dtmpinfo.strId, this.m_defaultxmlUrl);
                    }

                }
                this.RefreshWaitingListShow();
            }
        }

        /// <summary>
        /// Replaces the queue with the file's items; a missing file leaves the current queue as it
        /// is. The view is not rebuilt here.
        /// </summary>
        public void ReadWaitingList(string strWaitListFilepath)
        {
            if (File.Exists(strWaitListFilepath))
            {
                this.m_waitinglist = LocalXmlManager.ReadWaitingList(strWaitListFilepath);
            }
        }

        /// <summary>
        /// Saves the queue in its current order through LocalXmlManager.
        /// </summary>
        public void WriteWaitinglistToFile(string strListFilepath)
        {
            LocalXmlManager.WriteWaitinglistToFile(strListFilepath, this.m_waitinglist);
        }

        /// <summary>
        /// Looks under HKEY_CURRENT_USER\SOFTWARE for a fixed vendor key with a subkey named
        /// contentID, and starts that subkey's first value with Process.Start. Returns true only
        /// when that start happened. A missing vendor key, no matching subkey, a subkey with no
        /// values, or any error caught below gives false.
        /// </summary>
        public bool launchFromID(string contentID)
        {

            string keyPath = "SOFTWARE";
            RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath);
            bool bResult = false;
            string[] str = key.GetSubKeyNames();
            int i = 0;       // check whether there is the Oberon Media key
            if (str.Length > 0)
            {
                for (int j = 0; j < str.Length; j++)
                {
                    if (str[j] == "Oberon Media")
                    {
                        i = 1;
                        break;
                    }
                }
            }
            if (i == 1)
            {
                try
                {
                    string tmp = keyPath + "\\Oberon Media";
                    RegistryKey Rt = Registry.CurrentUser.OpenSubKey(tmp);
                    if (Rt.SubKeyCount > 0)
                    {
                        string[] s = Rt.GetSubKeyNames();
                        for (int j = 0; j < s.Length; j++)
                        {
                            if (contentID == s[j])
                            { 
                                string tmp1 = tmp + "\\" + s[j];
                                RegistryKey Rt1 = Registry.CurrentUser.OpenSubKey(tmp1);
                                string[] s1 = Rt1.GetValueNames();

                                if (s1.Length <= 0)
                                    break;
                                // Only the first value is used, whatever its name.
                                string urlLink = Convert.ToString(Rt1.GetValue(s1[0]));                               
                                System.Diagnostics.Process.Start(urlLink);
                                bResult = true;
                                break;
                            }
                        }
                    }
                }
                catch (Exception k)
                {
                    Console.WriteLine(k.ToString());
                    return false;
                }
            }
            return bResult;
        }

        /// <summary>
        /// True only when the history file lists the id and launchFromID then starts it. The id is
        /// first looked up as an element named ITEM_ plus the id, such as ITEM_123. An id that
        /// makes an invalid XPath name throws; the exception is caught, and ITEM elements are then
        /// scanned by their SpContentID text. A missing file, a missing CONTENTLIST root or a load
        /// error gives false.
        /// </summary>
        private bool IsItemHaddownloaded(string strspcontentid, string strHisListFilepath)
        {
            if (!File.Exists(strHisListFilepath))
            {
                return false;
            }
            try
            {
                XmlDocument tmpDoc = new XmlDocument();
                tmpDoc.Load(strHisListFilepath);
                XmlNode xmlnode = tmpDoc.SelectSingleNode("CONTENTLIST");
                XmlNodeList xnllist = xmlnode.ChildNodes;
                XmlNode xmlnodelist;
                try
                {
                    // A found element decides the answer right away, so the scan below runs only
                    // when no such element exists or the lookup threw.
                    if (((xmlnodelist = xmlnode.SelectSingleNode("ITEM_" + strspcontentid)) != null))
                    {
                        if (this.launchFromID(strspcontentid))
                        {
                            Console.WriteLine("Item has been found:" + strspcontentid);
                            return true;
                        }
                        return false;
                    }
                }
                catch
                {
                }

                int i;
                for (i = 0; i < xnllist.Count; i++)
                {
                    if ("ITEM" == xnllist.Item(i).Name)
                    {
                        XmlNode tmpnode = ((XmlElement)xnllist.Item(i)).SelectSingleNode("SpContentID");
                        if ((tmpnode != null) && (tmpnode.InnerText == strspcontentid))
                        {
                            if (this.launchFromID(strspcontentid))
                            {
                                Console.WriteLine("Item has been found:" + tmpnode.InnerText);
                                return true;
                            }
                            return false;
                        }

                    }

                }
                return false;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                return false;
            }
        }

        /// <summary>
        /// Press on the arrow records the press and shows the pressed art for the current
        /// direction.
        /// </summary>
        private void img_arrow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.m_bImg_Arrow)
            {
                this.m_bImg_Arrow = true;
                if (this.m_bArrow1)
                {
                    new SetImgBinding("Rows[0][15]", this.img_arrow);
                }
                else
                {
                    new SetImgBinding("Rows[1][15]", this.img_arrow);
                }
            }
        }

        /// <summary>
        /// Hover art for the arrow, by direction.
        /// </summary>
        private void img_arrow_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.m_bArrow1)
            {
                new SetImgBinding("Rows[5][15]", this.img_arrow);
            }
            else
            {
                new SetImgBinding("Rows[4][15]", this.img_arrow);
            }
        }

        /// <summary>
        /// Leaving drops a pending press and restores the idle arrow art.
        /// </summary>
        private void img_arrow_MouseLeave(object sender, MouseEventArgs e)
        {
            this.m_bImg_Arrow = false;
            if (this.m_bArrow1)
            {
                new SetImgBinding("Rows[2][15]", this.img_arrow);
            }
            else
            {
                new SetImgBinding("Rows[3][15]", this.img_arrow);
            }
        }

        /// <summary>
        /// Animates Height from 78 to 397 when collapsed, or back again, over 400 ms.
        /// FillBehavior.Stop drops the animated value when the storyboard ends, so the completion
        /// handlers set Height themselves and flip m_bArrow1.
        /// </summary>
        private void img_arrow_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.m_bImg_Arrow)
            {
                this.m_bImg_Arrow = false;
                if (this.m_bArrow1)
                {
                    DoubleAnimation animation = new DoubleAnimation();
                    animation.From = new double?(78.0);
                    animation.To = new double?(397.0);
                    animation.Duration = new Duration(TimeSpan.FromMilliseconds(400.0));
                    Storyboard stb = new Storyboard();
                    Storyboard.SetTarget(animation, this);
                    Storyboard.SetTargetProperty(animation, new PropertyPath(FrameworkElement.HeightProperty));
                    stb.Children.Add(animation);
                    stb.Completed += new EventHandler(this.moveup_download);
                    stb.FillBehavior = FillBehavior.Stop;
                    stb.Begin(this);
                }
                else
                {
                    DoubleAnimation animation = new DoubleAnimation();
                    animation.From = new double?(397.0);
                    animation.To = new double?(78.0);
                    animation.Duration = new Duration(TimeSpan.FromMilliseconds(400.0));
                    Storyboard stb = new Storyboard();
                    Storyboard.SetTarget(animation, this);
                    Storyboard.SetTargetProperty(animation, new PropertyPath(FrameworkElement.HeightProperty));
                    stb.Children.Add(animation);
                    stb.Completed += new EventHandler(this.movedown_download);
                    stb.FillBehavior = FillBehavior.Stop;
                    stb.Begin(this);
                }
            }
        }

        /// <summary>
        /// End of the expand: swaps the arrow art, marks the panel expanded and raises its Z-index
        /// to 10 so the taller panel draws over siblings with a lower index.
        /// </summary>
        private void moveup_download(object sender, EventArgs e)
        {
            new SetImgBinding("Rows[3][15]", this.img_arrow);
            this.m_bArrow1 = false;
            this.Height = 397.0;
            Panel.SetZIndex(this, 10);
        }

        /// <summary>
        /// End of the collapse; the Z-index set on expanding stays at 10.
        /// </summary>
        private void movedown_download(object sender, EventArgs e)
        {
            new SetImgBinding("Rows[2][15]", this.img_arrow);
            this.m_bArrow1 = true;
            this.Height = 78.0;
        }

        private string ReplaceBadCharOfFileName(string fileName)
        {
            string str = fileName;
            str = str.Replace("\\", string.Empty);
            str = str.Replace("/", string.Empty);
            str = str.Replace(":", string.Empty);
            str = str.Replace("*", string.Empty);
            str = str.Replace("?", string.Empty);
            str = str.Replace("\"", string.Empty);
            str = str.Replace("<", string.Empty);
            str = str.Replace(">", string.Empty);
            str = str.Replace("|", string.Empty);
            if (str != fileName)
            {
                str = str.Replace(" ", string.Empty);
            }
            return str;
        }

        private bool IsValidFileName(string strIn)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[\\*\\\\/:?<>|\"]");
            return !regex.IsMatch(strIn);
        }

        private bool IsEmptyFileName(string strIn)
        {
            string str = strIn;
            str = str.Replace(" ", "");
            if (str == "")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Aborts the current worker and starts a new one for the saved m_current_* item with a
        /// fresh timer, in the same way creatadownload starts one, then marks a download as
        /// running.
        /// </summary>
        private void RestartDownload()
        {
            // The disconnect flag is cleared on the old worker before it is aborted.
            this.dftInfo.bDisConnect = false;
            this.myTimer.Stop();
            this.dftInfo.Abort();
            ServicePointManager.DefaultConnectionLimit = 1000;
            this.dftInfo = new DownLoadFileThread(this.m_current_url, this.m_current_savepath, this.m_current_filename, this.m_current_spcontentid);
            this.dftInfo.DownloadChangeEvent += new DownLoadFileThread.DownloadDelegate(this.dftInfo_DownloadChangeEvent);
            this.myTimer = new DispatcherTimer();
            this.myTimer.Interval = new TimeSpan(0, 0, 1);
            this.myTimer.Tick += new EventHandler(this.RefreshProgress);
            Console.WriteLine("DWFILE____" + this.m_current_filename + "_________");
            if(this.strSpName=="I-play")
            {
                this.dftInfo.Start(true);
            }
            else
            {
                this.dftInfo.Start(false);
            }
           
            this.myTimer.Start();
            this.m_bIsDownloadStoped = false;
        }

        /// <summary>
        /// True when the system reports a connection; no particular server is contacted.
        /// </summary>
        private bool isConnectInternet()
        {
            if (InternetGetConnectedState(ref this.dwFlag, 0) == false)
            {
                return false;
            }
           
            return true;
        }
    }
}

