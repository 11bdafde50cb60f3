using System.Collections;

namespace fenvania
{
    public partial class common
    {
        /// <summary>
        /// The ids of the shared download history and of the current user's (the guest's when
        /// logged out), the files downloadwindow writes.
        /// </summary>
        public static ArrayList GetDownloadHisList(MainWindow main_win)
        {
            return GetDownloadHisList(CommonStringPath.commonpath + "DownloadHislist.xml", CommonStringPath.commonpath + main_win.UserManager.m_UserId + "\\DownloadHislist.xml");
        }
    }
}
