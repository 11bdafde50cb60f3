/*
 * Downloads update packages and installs them by the action code each one carries.
 * BriveriaDownload streams a URL into a temporary file and renames it to the final name only when
 * the byte count reaches exactly 100 percent of the reported length. DownloadThread reacts to
 * progress reports of 100 or -1 by recording the component as "downloaded" (on 100 only) and
 * posting WM_DOWNLOADCOMPLETE to LiveUpdate.hWndMain. InstallThread then turns the component's
 * InstallAction text into an InstallAction value and does one of four things: runs a silent
 * installer, copies the file next to the application, or unpacks it with BriveriaCompress into a
 * data or gadget folder. Both stages record their result through
 * LiveUpdate.UpdateDownloadListFile. Log appends timestamped lines to a text file, and Encryption
 * turns an integer into a digit string mixed with a constant key.
 */
using System;
using System.Security;
using fenvania;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Diagnostics;
using System.Net;
using Microsoft.Win32;
using System.Globalization;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;

namespace AutomaticUpdate
{
    /// <summary>
    /// Appends diagnostic lines, each wrapped in HTML comment markers, so a log viewer can hold
    /// them without showing them.
    /// </summary>
    class Log
    {
        /// <summary>
        /// Only constructing an instance clears an old log; the static WriteLog never does, and
        /// appends to whatever exists.
        /// </summary>
        public Log()
        {
            if (File.Exists(@"//Log.txt"))
            {
                File.Delete(@"//Log.txt");
            }
        }

        /// <summary>
        /// StackTrace(1, true) skips this method's own frame, so frame 0 is the caller; without
        /// debug symbols the line number comes back as 0 and the file name as null.
        /// </summary>
        public static string GetLineNum()
        {
            System.Diagnostics.StackTrace trace = new StackTrace(1, true);
            return "  line num= " + trace.GetFrame(0).GetFileLineNumber().ToString() + " filename= " + trace.GetFrame(0).GetFileName();
        }

        public static void WriteLog(string LogStr)
        {
            StreamWriter SW = null;
            // Any exception while formatting or writing is swallowed so logging never throws to
            // its caller; the finally block closes the writer if the failure came after it was
            // opened.
            try
            {
                // "hh" is the 12-hour clock with no AM/PM marker, so 14:05:09.123 is written as
                // "02:05:09:123", the same as the morning time.
                LogStr = "<!--" + DateTime.Now.ToLocalTime().ToString("hh:mm:ss:fff", DateTimeFormatInfo.InvariantInfo) +
                                  "   " + LogStr + "-->";
                // The second argument true opens in append mode, creating the file when it does
                // not exist.
                SW = new StreamWriter(@"D://Log.txt", true);
                SW.WriteLine(LogStr);
                if (SW != null)
                {
                    SW.Close();
                }
            }
            catch { }
            finally
            {
                if (SW != null)
                {
                    SW.Close();
                }
            }
        }
    }

    /// <summary>
    /// The numbers are compared with int.Parse of the component's InstallAction text, so they must
    /// match the values the update list uses. Two-digit codes are variants of their first digit: 21
    /// to 23 under UnCompress (2), 41 and 42 under VibeDataUnCompress (4).
    /// </summary>
    internal enum InstallAction
    {
        Setup = 0,
        Replace = 1,
        UnCompress = 2,
        UnCompressCurrentFolder = 21,
        UnCompressNewFolder = 22,
        UnCompressGadget = 23,
        VibeSetup = 3,
        VibeDataUnCompress = 4,
        VibeDataUnCompressCurrentFolder = 41,
        VibeDataUnCompressNewFolder = 42,
        GadgetSetup = 5
    }

    /// <summary>
    /// Pairs a downloaded component with the folder it was saved in. Save_Path is joined to
    /// FileName by plain concatenation, so it must end with a separator: "C:\Updates\" + "a.exe".
    /// </summary>
    class InstallInfo
    {
        private string save_path;
        private DownloadComponentInfo info;
        public string Save_Path
        {
            get
            {
                return save_path;
            }
            set
            {
                save_path = value;
            }
        }
        public DownloadComponentInfo Info
        {
            get
            {
                return info;
            }
            set
            {
                info = value;
            }
        }
    }

    /// <summary>
    /// Carries out the install for one InstallInfo; a caller sets Info before calling Start and can
    /// poll bInstallComplete afterwards.
    /// </summary>
    class InstallThread
    {
        /// <summary>
        /// Becomes true once any action returns, failed ones included; an action that throws leaves
        /// it false.
        /// </summary>
        public bool bInstallComplete;
        public InstallInfo Info;
        /// <summary>
        /// Set by the default case and by the catch blocks of SetupGadget, ReplaceComponent and
        /// UnCompressGadgetComponent; the other actions do not catch, so their exceptions leave
        /// Start instead.
        /// </summary>
        private bool bInstallFailed;

        [DllImport("User32.dll")]
        private static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// Picks the action from the numeric code and, unless it failed, marks the component
        /// installed in the download list.
        /// </summary>
        void InstallComponents()
        {
            int actionid = -1;
            try
            {
                // Null or non-numeric text makes int.Parse throw, and the -1 that results falls to
                // the default case.
                actionid = int.Parse(Info.Info.InstallAction);
            }
            catch (Exception ex)
            {
                actionid = -1;

            }

            // For example, the text "22" parses to UnCompressNewFolder and extracts into
            // Datapath\ComponentID.
            switch (actionid)
            {
                case (int)InstallAction.Setup:
                    SetupComponent();
                    break;
                case (int)InstallAction.Replace:
                    ReplaceComponent();
                    break;
                case (int)InstallAction.UnCompress:
                    UnCompressComponent(InstallAction.UnCompress);
                    break;
                case (int)InstallAction.UnCompressCurrentFolder:
                    UnCompressComponent(InstallAction.UnCompressCurrentFolder);
                    break;
                case (int)InstallAction.UnCompressNewFolder:
                    UnCompressComponent(InstallAction.UnCompressNewFolder);
                    break;
                case (int)InstallAction.UnCompressGadget:
                    UnCompressGadgetComponent();
                    break;

                case (int)InstallAction.VibeSetup:
                    SetupFenvaNia();
                    break;

                case (int)InstallAction.VibeDataUnCompress:
                    UpdateVibeData(InstallAction.VibeDataUnCompress);
                    break;
                case (int)InstallAction.VibeDataUnCompressCurrentFolder:
                    UpdateVibeData(InstallAction.VibeDataUnCompressCurrentFolder);
                    break;
                case (int)InstallAction.VibeDataUnCompressNewFolder:
                    UpdateVibeData(InstallAction.VibeDataUnCompressNewFolder);
                    break;

                case (int)InstallAction.GadgetSetup:
                    SetupGadget();
                    break;
                default:
                    // An unknown or unreadable action installs nothing.
                    bInstallFailed = true;
                    break;
            }

            //install completed,write record
            bInstallComplete = true;
            // A failed action leaves Status as it was, so the list keeps the component in its
            // earlier state and it is not recorded as installed.
            if (bInstallFailed)
            {
                return;
            }
            Info.Info.Status = "installed";
            LiveUpdate.UpdateDownloadListFile(Info.Info);
        }

        /// <summary>
        /// Extracts a data package into the folder named by the per-user Datapath registry value.
        /// </summary>
        void UpdateVibeData(InstallAction action)
        {
            string filepath = Info.Save_Path + Info.Info.FileName;
            // Used when the registry key or its Datapath value is missing.
            string path = @"C:\FenvaNiaData";
            RegistryKey currentuser = Registry.CurrentUser;
            RegistryKey myRegKey = currentuser.OpenSubKey(@"software\briveria\vibe", false);

            if (myRegKey != null)
            {
                Object path_o = myRegKey.GetValue("Datapath");
                if (path_o != null)
                {
                    path = path_o.ToString();
                }
            }

            string strdesfolder = path;
            // Only NewFolder adds a subfolder: Datapath "D:\Data" with ComponentID "7" gives
            // "D:\Data\7". Plain VibeDataUnCompress and CurrentFolder both extract into "D:\Data"
            // itself.
            if (action == InstallAction.VibeDataUnCompressNewFolder)
            {
                strdesfolder = path + @"\" + Info.Info.ComponentID;
            }
            else if (action == InstallAction.VibeDataUnCompress)
            {
                strdesfolder = path;
            }

            // An empty password is passed, so the archive is read as unencrypted.
            BriveriaCompress.UnCompress(filepath, strdesfolder, "");
        }

        /// <summary>
        /// Starts the main application's installer without waiting, then ends this whole process.
        /// If the setup file is missing, the process exits without recording anything.
        /// </summary>
        void SetupFenvaNia()
        {
            ProcessStartInfo proInfo = new ProcessStartInfo();
            proInfo.FileName = Info.Save_Path + Info.Info.FileName;
            // Switches for a silent install that does not restart.
            proInfo.Arguments = " /VERYSILENT  /NORESTART /RESTARTEXITCODE";
            if (!File.Exists(proInfo.FileName))
            {
                System.Environment.Exit(0);
            }
            Process pro = Process.Start(proInfo);

            // The record has to be written before Environment.Exit, because Exit ends the process
            // and InstallComponents never reaches its own status update.
            if (pro != null)
            {
                Info.Info.Status = "installed";
                LiveUpdate.UpdateDownloadListFile(Info.Info);
                LiveUpdate.RecordUpdateArchive();// 下载完后写文件
                System.Environment.Exit(0);
            }


        }

        /// <summary>
        /// Blocks until the installer process exits, so bInstallComplete is set only after setup
        /// has finished.
        /// </summary>
        void SetupComponent()
        {
            ProcessStartInfo proInfo = new ProcessStartInfo();
            proInfo.FileName = Info.Save_Path + Info.Info.FileName;
            proInfo.Arguments = " /VERYSILENT  /NORESTART /RESTARTEXITCODE";
            Process pro = Process.Start(proInfo);
            pro.WaitForExit();
            pro.Close();
        }

        /// <summary>
        /// Runs a gadget installer only on Windows NT version 6.0 or later, without waiting for it
        /// to finish.
        /// </summary>
        void SetupGadget()
        {
            try
            {
                RegistryKey localmachine = Registry.LocalMachine;
                RegistryKey n_Reg = localmachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", false);

                if (n_Reg != null)
                {
                    // The test compares version strings: "6.1" is at or above "6.0" and runs the
                    // installer, while "5.1" sorts below it. An older system simply skips the
                    // step, bInstallFailed stays false, and the component is still recorded as
                    // installed.
                    Object vista = n_Reg.GetValue("CurrentVersion");

                    //check current os is vista or not
                    if (vista != null && string.Compare(vista.ToString(), "6.0") >= 0)
                    {
                        ProcessStartInfo proInfo = new ProcessStartInfo();
                        proInfo.FileName = Info.Save_Path + Info.Info.FileName;
                        proInfo.Arguments = " /VERYSILENT  /NORESTART /RESTARTEXITCODE";
                        Process pro = Process.Start(proInfo);
                    }
                }
            }
            catch (Exception e)
            {
                bInstallFailed = true;
            }
        }

        /// <summary>
        /// Overwrites the file of the same name in the application's startup folder. A missing
        /// download copies nothing but still counts as success.
        /// </summary>
        void ReplaceComponent()
        {
            try
            {
                string downloadpath = Info.Save_Path + Info.Info.FileName;
                string vibepath = Application.StartupPath + @"\" + Info.Info.FileName;
                if (File.Exists(downloadpath))
                {
                    File.Copy(downloadpath, vibepath, true);
                }
            }
            catch
            {
                bInstallFailed = true;
            }

        }

        /// <summary>
        /// Unpacks a gadget archive into the Windows Sidebar gadgets folder, under the same version
        /// 6.0 test as SetupGadget.
        /// </summary>
        void UnCompressGadgetComponent()
        {
            try
            {
                string filepath = Info.Save_Path + Info.Info.FileName;
                string path = "C:\\Program Files\\Windows Sidebar\\Gadgets";
                RegistryKey currentlocalmachine = Registry.LocalMachine;
                RegistryKey myRegKey = currentlocalmachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion", false);

                if (myRegKey != null)
                {
                    // ProgramFilesDir overrides the fixed "C:\Program Files" root only when it is
                    // present and not empty.
                    Object path_o = myRegKey.GetValue("ProgramFilesDir");

                    if (path_o != null && path_o.ToString() != "")
                    {
                        path = path_o.ToString() + @"\Windows Sidebar\Gadgets";
                    }
                }

                RegistryKey n_Reg = currentlocalmachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", false);
                if (n_Reg != null)
                {
                    Object vista = n_Reg.GetValue("CurrentVersion");

                    //check current os is vista or not
                    if (vista != null && string.Compare(vista.ToString(), "6.0") >= 0)
                    {
                        BriveriaCompress.UnCompress(filepath, path, "");
                    }
                }
            }
            catch (Exception e)
            {
                bInstallFailed = true;
            }


        }

        /// <summary>
        /// Same Datapath lookup as UpdateVibeData, but here plain UnCompress (2) and
        /// UnCompressNewFolder both extract into Datapath\ComponentID, and only
        /// UnCompressCurrentFolder uses Datapath itself.
        /// </summary>
        void UnCompressComponent(InstallAction action)
        {
            string filepath = Info.Save_Path + Info.Info.FileName;
            string path = "C:\\FenvaNiaData";
            RegistryKey currentuser = Registry.CurrentUser;
            RegistryKey myRegKey = currentuser.OpenSubKey(@"software\briveria\vibe", false);

            if (myRegKey != null)
            {
                Object path_o = myRegKey.GetValue("Datapath");

                if (path_o != null)
                {
                    path = path_o.ToString();
                }
            }
            string strdesfolder = path;
            if (action == InstallAction.UnCompressCurrentFolder)
            {
                strdesfolder = path;
            }
            else
            {
                strdesfolder = path + @"\" + Info.Info.ComponentID;
            }

            BriveriaCompress.UnCompress(filepath, strdesfolder, "");
        }

        /// <summary>
        /// Runs InstallComponents on the calling thread; exceptions from actions that do not catch
        /// their own errors come out of this call.
        /// </summary>
        public void Start()
        {
            InstallComponents();
        }

    }

    /// <summary>
    /// Zip packing and unpacking over SharpZipLib streams.
    /// </summary>
    class BriveriaCompress
    {
        /// <summary>
        /// Writes a directory entry named after the folder, then one entry per file, then recurses
        /// into each subfolder with the parent name extended. With ParentFolderName "" and folder
        /// C:\A, the entries are "A/" and "A/f.txt". Nested levels are joined with Path.Combine, so
        /// they use the platform separator.
        /// </summary>
        private static bool CompressDirectory(string FolderPath, ZipOutputStream s, string ParentFolderName)
        {
            bool res = true;
            ZipEntry entry = null;
            FileStream fs = null;
            Crc32 crc = new Crc32();

            try
            {
                entry = new ZipEntry(Path.Combine(ParentFolderName, Path.GetFileName(FolderPath) + "/"));
                s.PutNextEntry(entry);
                s.Flush();
                string[] filenames = Directory.GetFiles(FolderPath);
                foreach (string file in filenames)
                {
                    //打开文件
                    fs = File.OpenRead(file);

                    // The whole file is read into memory with a single Read, so every file must
                    // fit in a byte array.
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);
                    entry = new ZipEntry(Path.Combine(ParentFolderName, Path.GetFileName(FolderPath) + "/" + Path.GetFileName(file)));


                    entry.DateTime = DateTime.Now;

                    //设置压缩文件的大小
                    entry.Size = fs.Length;

                    fs.Close();

                    // The CRC and size are set on the entry before PutNextEntry, so the entry
                    // header carries them.
                    crc.Reset();
                    crc.Update(buffer);

                    entry.Crc = crc.Value;
                    s.PutNextEntry(entry);

                    s.Write(buffer, 0, buffer.Length);
                }
            }
            catch
            {
                // A failure among this folder's files only makes the result false; the subfolders
                // below are still packed.
                res = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
                if (entry != null)
                {
                    entry = null;
                }
                GC.Collect();
                GC.Collect(1);
            }

            string[] folders = Directory.GetDirectories(FolderPath);

            // The first subfolder that fails stops the walk and returns false, skipping the
            // remaining sibling folders.
            foreach (string folder in folders)
                if (!CompressDirectory(folder, s, Path.Combine(ParentFolderName, Path.GetFileName(FolderPath))))
                    return false;
            return res;
        }
        /// <summary>
        /// Returns false before creating anything when the folder is missing; otherwise DestFile is
        /// created or overwritten at compression level 6.
        /// </summary>
        private static bool CompressDirectory(string FolderPath, string DestFile, string password)
        {
            if (!Directory.Exists(FolderPath))
            {
                return false;
            }

            bool res;

            ZipOutputStream s = new ZipOutputStream(File.Create(DestFile));

            s.SetLevel(6);
            s.Password = password;
            res = CompressDirectory(FolderPath, s, "");

            s.Finish();
            s.Close();
            return res;
        }
        /// <summary>
        /// Packs one file as a single entry named without its directory. A missing source throws
        /// here, whereas Compress checks for existence first and returns false.
        /// </summary>
        private static bool CompressFile(string FileName, string DestFile, string password)
        {
            if (!File.Exists(FileName))
            {
                throw new FileNotFoundException("File NOT exist!");
            }

            FileStream fs = null;
            ZipOutputStream s = null;
            ZipEntry entry = null;
            bool res = true;
            try
            {
                fs = File.OpenRead(FileName);
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                fs.Close();
                fs = File.Create(DestFile);
                s = new ZipOutputStream(fs);
                s.Password = password;
                entry = new ZipEntry(Path.GetFileName(FileName));
                s.PutNextEntry(entry);
                s.SetLevel(6);

                s.Write(buffer, 0, buffer.Length);
            }
            catch
            {
                res = false;
            }
            finally
            {
                if (entry != null)
                {
                    entry = null;
                }

                if (s != null)
                {
                    s.Finish();
                    s.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }

                GC.Collect();
                GC.Collect(1);
            }
            return res;
        }

        /// <summary>
        /// A path that is a directory is packed recursively, an existing file is packed alone, and
        /// anything else returns false with no output.
        /// </summary>
        public static bool Compress(string FileName, string DestFile, string password)
        {
            if (Directory.Exists(FileName))
            {
                //压缩文件夹
                return CompressDirectory(FileName, DestFile, password);
            }
            else if (File.Exists(FileName))
            {
                //压缩文件
                return CompressFile(FileName, DestFile, password);
            }
            return false;
        }

        /// <summary>
        /// The separator appended to the root keeps "C:\Data" from matching "C:\Database\x"; the
        /// comparison ignores case, as Windows paths do.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string root = Path.GetFullPath(baseFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A missing archive returns silently; a missing destination is created. There is no catch,
        /// so read or write errors propagate after the finally block closes the streams.
        /// </summary>
        public static void UnCompress(string FileName, string DestFolder, string password)
        {
            if (!File.Exists(FileName))
            {
                return;
            }
            if (!Directory.Exists(DestFolder))
            {
                Directory.CreateDirectory(DestFolder);
            }

            ZipInputStream s = null;
            ZipEntry entry = null;
            string outpath;
            FileStream fs = null;
            try
            {
                s = new ZipInputStream(File.OpenRead(FileName));
                s.Password = password;
                entry = null;
                while ((entry = s.GetNextEntry()) != null)
                {
                    if (entry.Name != string.Empty)
                    {
                        // Entries whose combined path resolves outside DestFolder, such as names
                        // with ".." segments, are skipped and nothing is written for them.
                        outpath = Path.Combine(DestFolder, entry.Name);
                        if (!IsInsideFolder(DestFolder, outpath))
                        {
                            continue;
                        }

                        // Creates each parent level in turn: "a/b/c.txt" creates Dest\a, then
                        // Dest\a\b, before the file is written.
                        string[] dirs = entry.Name.Split(new char[] { '/', '\\' });

                        if (dirs.Length > 1)
                        {
                            string dir = "";
                            for (int i = 0; i < dirs.Length - 1; i++)
                            {
                                dir += dirs[i].ToString();
                                string dirs_temp;

                                dirs_temp = Path.Combine(DestFolder, dir);
                                if (!Directory.Exists(dirs_temp))
                                {
                                    Directory.CreateDirectory(dirs_temp);
                                }
                                dir += "\\";
                            }
                        }

                        // Directory entries end with a separator; they only create the folder and
                        // carry no data to copy.
                        if (outpath.EndsWith("/") || outpath.EndsWith("\\"))
                        {
                            if (!Directory.Exists(outpath))
                            {
                                Directory.CreateDirectory(outpath);
                            }
                            continue;
                        }

                        // File.Create overwrites an existing file with the same name.
                        fs = File.Create(outpath);

                        int size = 2048;
                        byte[] data = new byte[2048];
                        // Reads in 2048-byte chunks; Read returning 0 marks the end of the current
                        // entry, not of the archive.
                        while (true)
                        {
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                fs.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                        fs.Close();
                        fs = null;
                    }
                }
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
                if (entry != null)
                {
                    entry = null;
                }
                if (s != null)
                {
                    s.Close();
                    s = null;
                }

                GC.Collect();
                GC.Collect(1);
            }
        }
    }

    /// <summary>
    /// Tracks one component's download and turns the file thread's progress reports into list
    /// updates and window messages.
    /// </summary>
    public class DownloadThread
    {
        public bool bDownloadComplete
        {
            get
            {
                return bdownloadcomplete;
            }
            set
            {
                bdownloadcomplete = value;
            }
        }
        public DownloadComponentInfo TheCompnent
        {
            get
            {
                return thecompnent;
            }
            set
            {
                thecompnent = value;
            }
        }

        public DateTime InstallDate
        {
            get
            {
                return installdate;
            }
            set
            {
                installdate = value;
            }
        }

        public DownLoadFileThread FileThread
        {
            get
            {
                return filethread;
            }
            set
            {
                filethread = value;
            }
        }


        public DownloadThread()
        {
            bdownloadcomplete = false;

        }
        [DllImport("User32.dll")]
        private static extern int SendMessage(int hWnd, // handle to destination window
           int Msg, // message
           int wParam,  // first message parameter
           int lParam // second message parameter
       );

        /// <summary>
        /// 100 marks the component "downloaded", saves the list and notifies the main window. -1
        /// signals an error and sends the same message without changing Status, so the receiver has
        /// to check Status to tell the two apart. Any other value is ignored.
        /// </summary>
        public void FileThread_DownloadChangeEvent(int process)
        {
            if (process == 100)
            {
                bdownloadcomplete = true;
                thecompnent.Status = "downloaded";
                LiveUpdate.UpdateDownloadListFile(thecompnent);
                SendMessage(LiveUpdate.hWndMain,
                LiveUpdate.WM_DOWNLOADCOMPLETE,
               0,
               0
               );
            }
            else if (process == -1)// download error
            {
                bdownloadcomplete = true;
                SendMessage(LiveUpdate.hWndMain,
               LiveUpdate.WM_DOWNLOADCOMPLETE,
              0,
              0
              );

            }
        }

        private bool bdownloadcomplete;
        private DownloadComponentInfo thecompnent;
        private DateTime installdate;
        private DownLoadFileThread filethread;

    }
    /// <summary>
    /// 文件下载类
    /// </summary>
    public class BriveriaDownload
    {
        /// <summary>
        /// Downloads one URL into Save_Path + FileName, streaming into a temporary file and
        /// renaming it when finished; Save_Path must end with a separator.
        /// </summary>
        private string url_Path; //下载服务器文件路径:"http://127.0.0.1/Debug.rar";
        private string save_Path;// 保存文件目录："E:\\";
        private string fileName;// 保存文件名："Debug.rar";
        /// <summary>
        /// When false, an existing target file makes Start fail without downloading.
        /// </summary>
        private bool _bisreplacefile;
        /// <summary>
        /// Percent complete, computed with integer division; -1 when the temporary file cannot be
        /// opened.
        /// </summary>
        private long processDownLoad;
        private long fileLength;
        private string tmpFilename;
        /// <summary>
        /// Running byte count, added to after every read.
        /// </summary>
        private long DownLoadLength;
        private Stream ns;
        /// <summary>
        /// Handle on the final file name, created empty at the start of Start and kept open while
        /// the download runs.
        /// </summary>
        private FileStream fstmp;
        private FileStream fs;

        public string Url_Path
        {
            get
            {
                return url_Path;
            }
            set
            {
                url_Path = value;
            }
        }
        public string Save_Path
        {
            get
            {
                return save_Path;
            }
            set
            {
                save_Path = value;
            }

        }
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }
        public bool _bIsReplaceFile
        {
            get
            {
                return _bisreplacefile;
            }
            set
            {
                _bisreplacefile = value;
            }
        }
        public long ProcessDownLoad
        {
            get
            {
                return processDownLoad;
            }
            set
            {
                processDownLoad = value;
            }

        }
        public long FileLength
        {
            get
            {
                return fileLength;
            }
            set
            {
                fileLength = value;
            }
        }
        /// <summary>
        /// 文件下载构造函数
        /// </summary>
        /// <param name="dwUrl_Path">下载服务器的绝对地址</param>
        /// <param name="dwSave_Path">本地文件保存地址</param>
        /// <param name="dwfileName">下载文件名</param>
        public BriveriaDownload(string dwUrl_Path, string dwSave_Path, string dwfileName, string strfileid)
        {
            url_Path = dwUrl_Path;
            save_Path = dwSave_Path;
            fileName = dwfileName;
            tmpFilename = dwfileName + ".vibe";

        }

        /// <summary>
        /// 启动文件
        /// </summary>
        public bool Start()
        {
            if (!Directory.Exists(save_Path))
            {
                Directory.CreateDirectory(save_Path);
            }
            if (File.Exists(save_Path + fileName))
            {
                if (_bisreplacefile)
                {
                    try
                    {
                        File.Delete(save_Path + FileName);
                    }
                    catch
                    {
                        return false;
                    }

                }
                else
                {
                    return false;
                }

            }

            // Creating the final name empty and holding it open claims it during the download;
            // renamefile closes and deletes it before moving the temporary file onto it.
            fstmp = File.Create(save_Path + fileName);
            string savepath = tmpFilename;

            try
            {
                // A leftover temporary file from an earlier attempt is deleted, so downloads
                // always restart from byte zero.
                if (File.Exists(save_Path + tmpFilename))
                {
                    File.Delete(save_Path + tmpFilename);
                    fs = new FileStream(save_Path + savepath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    fs.Seek(0, SeekOrigin.Begin);
                }
                else
                {
                    fs = new FileStream(save_Path + savepath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    fs.Seek(0, SeekOrigin.Begin);
                }
            }
            catch
            {

                processDownLoad = -1;
                return false;
            }

            System.Net.HttpWebRequest httpRequest;
            System.Net.WebResponse httpResponse;

            try
            {
                httpRequest = (HttpWebRequest)WebRequest.Create(url_Path);
                // 100000 ms is 100 seconds for GetResponse to return.
                httpRequest.Timeout = 100000;
                httpResponse = httpRequest.GetResponse();
                ns = httpResponse.GetResponseStream();
                // When the server sends no length, ContentLength is -1, the percentage stays
                // negative and never equals 100, and the download ends returning false.
                fileLength = httpResponse.ContentLength;

                
            }
            catch (Exception)
            {
                // A failed request removes both the temporary file and the empty placeholder, so
                // nothing is left in Save_Path.
                if (fs != null)
                {
                    fs.Close();
                }
                if (ns != null)
                {
                    ns.Close();
                }
                if (fstmp != null)
                {
                    fstmp.Close();
                }
                if (File.Exists(save_Path + savepath))
                {
                    File.Delete(save_Path + savepath);
                }
                if (File.Exists(save_Path + fileName))
                {
                    File.Delete(save_Path + fileName);
                }


                return false;
            }
            return BeginGetAndWritedata();
        }
        /// <summary>
        /// Copies the response in 512-byte reads, recomputing the percentage after each one. With
        /// fileLength 1000, 990 bytes give 99 and 1000 bytes give 100, and only exactly 100 leads
        /// to the rename. An empty body never enters the loop, so the percentage stays 0 and the
        /// method returns false.
        /// </summary>
        bool BeginGetAndWritedata()
        {
            try
            {
                if (fs != null)
                {
                    byte[] btContent = new byte[512];
                    int intSize = 0;
                    intSize = ns.Read(btContent, 0, 512);
                    DownLoadLength += intSize;
                    while (intSize > 0)
                    {
                        fs.Write(btContent, 0, intSize);
                        intSize = ns.Read(btContent, 0, 512);
                        DownLoadLength += intSize;

                        processDownLoad = (DownLoadLength * 100) / fileLength;

                    }
                    if (processDownLoad == 100)
                    {
                        renamefile();

                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {


                    return false;
                }


                if (fs != null)
                {
                    fs.Close();
                }
                if (ns != null)
                {
                    ns.Close();
                }
                if (fstmp != null)
                {
                    fstmp.Close();
                }


                return true;
            }
            catch
            {
                if (fs != null)
                {
                    fs.Close();
                }
                if (ns != null)
                {
                    ns.Close();
                }
                if (fstmp != null)
                {
                    fstmp.Close();
                }


                return false;
            }
        }

        /// <summary>
        /// Closes both handles, deletes the placeholder and moves the temporary file onto the final
        /// name. On failure it retries once with the same steps, and a second failure gives up,
        /// leaving the temporary file. BeginGetAndWritedata still returns true either way.
        /// </summary>
        void renamefile()
        {
            try
            {

                if (fstmp != null)
                {
                    fstmp.Close();
                }

                if (fs != null)
                {
                    fs.Close();
                }
                File.Delete(save_Path + fileName);
                File.Move(save_Path + tmpFilename, save_Path + fileName);
            }
            catch
            {
                try
                {
                    if (fstmp != null)
                    {
                        fstmp.Close();
                    }

                    if (fs != null)
                    {
                        fs.Close();
                    }

                    File.Delete(save_Path + fileName);
                    File.Move(save_Path + tmpFilename, save_Path + fileName);
                }
                catch
                {
                    if (fs != null)
                    {
                        fs.Close();

                    }

                    if (ns != null)
                    {
                        ns.Close();
                    }


                }
            }
        }

    }


    /// <summary>
    /// Turns a non-negative integer into a digit string: the digits of the number plus its digit
    /// sum, each shifted by a character code of BriveriaKey, followed by the digit sum as two
    /// digits.
    /// </summary>
    public class Encryption
    {
        const string BriveriaKey = "SECRET_KEY";
        int encryptNum;
        public Encryption(int num)
        {
            encryptNum = num;
        }

        /// <summary>
        /// For 123: the digit sum is 6, so 129 goes through AddASCII with the key and "06" is
        /// appended. A negative number fails, because its "-" sign makes int.Parse throw inside
        /// GetNumByIndex.
        /// </summary>
        public string Encrypt()
        {
            string strresult = "";

            int sumN =SumNumber(encryptNum);

            int rencryptNum = encryptNum + sumN;


            strresult = AddASCII(rencryptNum, BriveriaKey);

            // "D2" pads to at least two digits, so 6 becomes "06". An int has at most ten digits,
            // so its digit sum always fits in two.
            strresult += sumN.ToString("D" + 2);

            return strresult;
        }

        /// <summary>
        /// Adds the decimal digits from left to right: 4071 gives 4 + 0 + 7 + 1 = 12.
        /// </summary>
        int SumNumber(int num)
        {
            string N = num.ToString();

            int len = N.Length;

            int Sum = 0;

            for (int i = 0; i < len; i++)
            {
                Sum += GetNumByIndex(num, i);

            }

            return Sum;

        }

        /// <summary>
        /// just for one character
        ///  ASCII of "0" is 48
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        int GetASCII(string str)
        {
            int sres = -1;
            if (str.Length != 1)
            {
                return sres;
            }

            char sasc = char.Parse(str);

            sres = (int)sasc;


            return sres;
        }

        /// <summary>
        /// An index outside the string yields 0 instead of throwing.
        /// </summary>
        int GetASCII(string str, int index)
        {
            int sres = 0;

            if (index < 0 || index >= str.Length)
            {
                return sres;
            }

            char sasc = char.Parse(str[index].ToString());

            sres = (int)sasc;

            return sres;
        }


        /// <summary>
        /// Adds a digit to a character code and keeps the last digit: 7 + 65 = 72 gives 2. A digit
        /// outside 0 to 9 returns -1.
        /// </summary>
        int AddASCII(int num, int iASCII)
        {

            int sres = -1;
            if (num < 0 || num > 9)
            {
                return sres;
            }

            sres = (num + iASCII) % 10;

            return sres;
        }

        /// <summary>
        /// The output always has as many digits as the longer of the number and the key. A shorter
        /// number is left-padded with zeros to the key's length, and digit i is paired with key
        /// character i. A longer number is paired from its rightmost digit by reversing before and
        /// after, so its extra leading digits meet index positions past the key, get code 0, and
        /// pass through unchanged. Equal lengths pair position by position.
        /// </summary>
        string AddASCII(int num, string key)
        {
            string sres = "";

            int len = (num.ToString()).Length;

            int lenk = BriveriaKey.Length;

            if (len < lenk)
            {
                string sformat = "D" + lenk.ToString();
                string sres1 = num.ToString(sformat);

                for (int i = 0; i < lenk; i++)
                {
                    char c = sres1[i];

                    int sasc = int.Parse(c.ToString());

                    int result = AddASCII(sasc, GetASCII(BriveriaKey, i));

                    sres += result.ToString();
                }
            }
            else if (len > lenk)
            {
                string sres1 = num.ToString();

                sres1 = ConverseString(sres1);

                ConverseString(BriveriaKey);
                for (int i = 0; i < len; i++)
                {
                    char c = sres1[i];

                    int sasc = int.Parse(c.ToString());

                    int result = AddASCII(sasc, GetASCII(BriveriaKey, i));

                    sres += result.ToString();
                }


                sres = ConverseString(sres);

            }
            else
            {


                for (int i = 0; i < len; i++)
                {
                    int result = AddASCII(GetNumByIndex(num, i), GetASCII(BriveriaKey[i].ToString()));

                    sres += result.ToString();
                }
            }



            return sres;
        }

        /// <summary>
        /// Returns the decimal digit at a position counted from the left: -1 for a negative index,
        /// 0 past the last digit.
        /// </summary>
        int GetNumByIndex(int num, int index)
        {
            int sres = 0;

            if (index < 0)
            {
                return -1;
            }

            string S = num.ToString();

            if (index >= S.Length)
            {
                return sres;
            }

            sres = int.Parse(S[index].ToString());


            return sres;

        }

        /// <summary>
        /// Reverses a string character by character, as used by the long-number branch of AddASCII.
        /// </summary>
        string ConverseString(string str)
        {
            string sres = "";
            for (int i = str.Length - 1; i >= 0; i--)
            {
                sres += str[i].ToString();

            }
            return sres;
        }
    }
}
