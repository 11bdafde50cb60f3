/*
 * Downloads one URL on a background thread into a temporary file next to the target, then renames
 * it to the target name once the whole body has been counted. Start runs DownLoadStart on a new
 * thread. DownLoadStart prepares local files through bFileOper, requests the URL with an optional
 * byte range for resume, retries on some errors, and then hands the open response stream and file
 * stream to BeginGetAndWritedata. ProcessDownLoad holds progress in percent, with -1 for failure
 * and 100 for done, and subscribers of DownloadChangeEvent receive that value or the codes 405 and
 * 408. The worker thread and the control calls Suspend, Resume, Stop and Abort share the fields
 * fs, fstmp, ns and the state flags.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Threading;

namespace fenvania
{
    public class DownLoadFileThread
    {
        /// <summary>
        /// Response body stream. DownLoadStart opens it, and BeginGetAndWritedata reads from it and
        /// closes it.
        /// </summary>
        private Stream ns;
        /// <summary>
        /// Empty target file that bFileOper creates when no target exists. renamefile closes it so
        /// the target can be deleted and replaced.
        /// </summary>
        private FileStream fstmp;
        /// <summary>
        /// Write stream on the temporary file. When an existing target is kept, it is instead a
        /// read-only stream on that target.
        /// </summary>
        private FileStream fs;
        /// <summary>
        /// Bytes counted so far, including any resumed prefix. It is divided by FileLength to get
        /// progress.
        /// </summary>
        private double DownLoadLength;
        /// <summary>
        /// Set by Stop and Abort. stopdownload does nothing unless it is true.
        /// </summary>
        private bool _IsStopped;
        private bool _Suspended;
        private bool _Started;
        private Thread th = null;
        /// <summary>
        /// The thread that calls Suspend owns this mutex until Resume releases it. The worker
        /// thread never waits on it.
        /// </summary>
        private Mutex mUnique = null;
        /// <summary>
        /// Target name with ".vibe" appended. The body is written here and moved to fileName only
        /// on completion.
        /// </summary>
        private string tmpFilename;
        /// <summary>
        /// Return codes of bFileOper: ifinished means a kept, non-empty target; ifalse means
        /// failure; isucceed means ready to write.
        /// </summary>
        private const int ifinished = 2;
        private const int ifalse = 0;
        private const int isucceed = 1;
        public String error_message;
        private bool _bisreplacefile = false;
        private string url_Path;//文件下载绝对路径

        private string save_Path;//文件保存路径

        private string strid;

        private string fileName;
        private string type;

        /// <summary>
        /// Limit on consecutive non-web failures in DownLoadStart. With the default of 3, the fifth
        /// consecutive failure ends the download.
        /// </summary>
        private int imaxtrytimes;

        /// <summary>
        /// Allows resuming from the temporary file's length through a Range request. It is cleared
        /// when the request's protocol version is not 1.1.
        /// </summary>
        private bool bIsResumebd;

        private double processDownLoad;

        public bool bIsPaused;
        /// <summary>
        /// Expected total bytes. It can be negative when the server sends no length, because
        /// ContentLength is then -1.
        /// </summary>
        private double fileLength;

        private bool bdisconnect;//是否发生连接异常

        public bool m_Suspended
        {
            get { return _Suspended; }
            // No set method, since the reader thread should manage _Suspended by calling the Suspend() and Resume() methods.
        }
        public bool _bIsReplaceFile
        {
            set
            {
                _bisreplacefile = value;
            }
            get
            {
                return _bisreplacefile;
            }
        }
        public string Url_Path
        {
            set
            {
                url_Path = value;
            }
            get
            {
                return url_Path;
            }
        }
        public string Save_Path
        {
            set
            {
                save_Path = value;
            }
            get
            {
                return save_Path;
            }
        }
        public string strId
        {
            set
            {
                strid = value;
            }
            get
            {
                return strid;
            }
        }
        public string FileName
        {
            set
            {
                fileName = value;
            }
            get
            {
                return fileName;
            }
        }
        public string Type
        {
            set
            {
                type = value;
            }
            get
            {
                return type;
            }
        }
        public int iMaxTryTimes
        {
            set
            {
                imaxtrytimes = value;
            }
            get
            {
                return imaxtrytimes;
            }
        }
        public bool BIsResumebd
        {
            set
            {
                bIsResumebd = value;
            }
            get
            {
                return bIsResumebd;
            }
        }
        public double ProcessDownLoad
        {
            set
            {
                processDownLoad = value;
            }
            get
            {
                return processDownLoad;
            }
        }
        public double FileLength
        {
            set
            {
                fileLength = value;
            }
            get
            {
                return fileLength;
            }
        }
        public bool bDisConnect
        {
            set
            {
                bdisconnect = value;
            }
            get
            {
                return bdisconnect;
            }
        }

        /// <summary>
        /// The int is either a progress value (-1 to 100) or one of the codes 405 and 408.
        /// </summary>
        public delegate void DownloadDelegate(int args);
        private event DownloadDelegate _downloadChangeEvent;
        public event DownloadDelegate DownloadChangeEvent
        {
            add { _downloadChangeEvent += value; }
            remove { _downloadChangeEvent -= value; }
        }

        /// <summary>
        /// Reports only the _Started flag, not the Thread state. It stays true after the worker
        /// returns by itself and becomes false after Stop or Abort.
        /// </summary>
        public Boolean bIsThreadAlive()
        {
            if (!_Started)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Does nothing while _Started is true, so each instance runs one worker until stopped.
        /// bIPlay becomes the thread argument: when true, the worker first sends a HEAD request and
        /// gives up if the server reports no positive length.
        /// </summary>
        public void Start(Boolean bIPlay)
        {
            if (!_Started)
            {
                ParameterizedThreadStart pts = new ParameterizedThreadStart(DownLoadStart);
                th = new Thread(pts);

                _IsStopped = false;
                _Started = true;
                th.Start(bIPlay);
            }
        }
        /// <summary>
        /// WaitOne runs on the calling thread, so that thread owns the mutex. Resume must be called
        /// from the same thread, or ReleaseMutex throws ApplicationException.
        /// </summary>
        public void Suspend()
        {
            if (_Started && !_Suspended)
            {   // Only if started and thread is not already suspened

                _Suspended = true;

                mUnique.WaitOne();    // request possession of the mutex

            }

        }
        public void Resume()
        {
            if (_Started && _Suspended)
            {   // Only if started and thread is already suspened
                _Suspended = false;
                mUnique.ReleaseMutex();
            }
        }

        /// <summary>
        /// Resumes first so the mutex is released, then aborts the worker. stopdownload then closes
        /// files and deletes both the target and the temporary file unless progress reached 100.
        /// </summary>
        public void Stop()
        {
            if (_Started)
            {   // Only if started
                if (_Suspended)
                {   // If suspended, then first resume
                    Resume();
                }
                _Started = false;
                _IsStopped = true;
                th.Abort();
            }
            stopdownload();
        }

        /// <summary>
        /// Same as Stop, but it only closes file handles and leaves both files on disk. A later run
        /// with resume on can therefore continue from the temporary file's length.
        /// </summary>
        public void Abort()
        {
            if (_Started)
            {   // Only if started
                if (_Suspended)
                {   // If suspended, then first resume
                    Resume();
                }
                _Started = false;
                _IsStopped = true;
                th.Abort();
            }
            if (fs != null)
            {
                fs.Close();
            }
            if (fstmp != null)
            {
                fstmp.Close();
            }
        }

        /// <summary>
        /// Paths are joined by plain string concatenation, so dwSave_Path must end with a
        /// separator. For example, "dl/" + "a.bin" gives "dl/a.bin". Defaults are 3 retries, resume
        /// on and replace off.
        /// </summary>
        public DownLoadFileThread(string dwUrl_Path, string dwSave_Path, string dwfileName, string strfileid)
        {
            url_Path = dwUrl_Path;
            save_Path = dwSave_Path;
            fileName = dwfileName;
            tmpFilename = dwfileName + ".vibe";
            strid = strfileid;
            processDownLoad = 0.0;

            imaxtrytimes = 3;
            bIsResumebd = true;
            _bisreplacefile = false;
            mUnique = new Mutex();
            _IsStopped = false;

            _Suspended = false;
            _Started = false;
            bdisconnect = false;
        }
        /// <summary>
        /// Subscribed at the start of DownLoadStart so that _downloadChangeEvent is not null when
        /// it is invoked.
        /// </summary>
        private void DownLoadFileThread_DownloadChangeEvent(int i)
        {
        }
        /// <summary>
        /// Ensures the directory exists and decides where the download starts. An existing target
        /// raises 408. If it is kept and non-empty, the method returns ifinished with its length.
        /// If it is replaced, it is deleted. A missing target is created empty. The temporary file
        /// is then opened for appending when resuming, or recreated, and lStartPos becomes its
        /// length or 0.
        /// </summary>
        private int bFileOper(ref long lStartPos)
        {
            if (!Directory.Exists(save_Path))
            {
                Directory.CreateDirectory(save_Path);
            }

            if (File.Exists(save_Path + fileName))//文件存在
            {

                _downloadChangeEvent(408);
                if (!_bisreplacefile)
                {
                    //打开文件
                    fs = File.OpenRead(save_Path + fileName);

                    // The kept target's length becomes the start position and fs stays open
                    // read-only. DownLoadStart then compares this length with the server's length.
                    lStartPos = fs.Length;
                    if (lStartPos != 0)
                    {
                        return ifinished;
                    }
                    // An empty kept target does not count as finished, so execution falls through
                    // to the temporary-file step.
                    fs.Close();
                }
                else
                {
                    try
                    {
                        File.Delete(save_Path + fileName);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                        _downloadChangeEvent(405);
                        return ifalse;
                    }
                }

            }
            else//文件不存在
            {
                try
                {
                    //新建文件
                    fstmp = File.Create(save_Path + fileName);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                    return ifalse;
                }
            }

            #region 对vibe的操作
            String tmpFileName = tmpFilename;
            lStartPos = 0;
            try
            {
                if (File.Exists(save_Path + tmpFilename))
                {
                    if (bIsResumebd)
                    {
                        fs = File.OpenWrite(save_Path + tmpFilename);
                        lStartPos = fs.Length;

                        // Seeking by the length from position 0 lands at the end, so new bytes
                        // append. For example, 4096 bytes on disk gives lStartPos 4096, and
                        // writing starts at offset 4096.
                        fs.Seek(lStartPos, SeekOrigin.Current);
                    }
                    else//重新开始
                    {
                        File.Delete(save_Path + tmpFilename);
                        fs = new FileStream(save_Path + tmpFileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                        fs.Seek(0, SeekOrigin.Begin);
                    }
                }
                else //文件不存在
                {
                    fs = new FileStream(save_Path + tmpFileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    fs.Seek(0, SeekOrigin.Begin);
                }
            }
            catch (Exception e)
            {

                ProcessDownLoad = -1;
                Console.WriteLine("Line 295");
                _downloadChangeEvent((int)ProcessDownLoad);
                error_message = e.ToString();
                return ifalse;
            }
            #endregion
            return isucceed;
        }

        /// <summary>
        /// Thread entry point. It runs bFileOper and then requests the URL in a loop until a
        /// response stream is open or the download is given up.
        /// </summary>
        private void DownLoadStart(object obj)
        {

            DownloadChangeEvent += new DownloadDelegate(DownLoadFileThread_DownloadChangeEvent);


            long iPosition = 0;
            int ifileoper = bFileOper(ref iPosition);
            if (ifileoper == ifalse)
            {
                return;
            }
            try
            {
                bool bdowload = true;

                int itryagaintimes = 0;//重新连接的次数

                #region 下载文件(Bein)
                while (bdowload)
                {
                    try
                    {
                        // obj is the bool that was passed to Start.
                        bool bIPlay = (bool)obj;
                        HttpWebRequest myHttp;
                        HttpWebResponse myresp;
                        if (bIPlay)
                        {
                            //判断文件是否可以下载
                            myHttp = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url_Path);
                            myHttp.Method = "HEAD";
                            myresp = (HttpWebResponse)myHttp.GetResponse();

                            long value = myresp.ContentLength;
                            if (myresp.ContentLength <= 0)
                            {
                                ProcessDownLoad = -1;
                                _downloadChangeEvent((int)ProcessDownLoad);
                                return;
                            }
                        }
                        
                        bdowload = false;
                        myHttp = (HttpWebRequest)WebRequest.Create(url_Path);
                        // A new HttpWebRequest defaults to protocol version 1.1. Any other version
                        // turns resume off for this and every later attempt.
                        System.Version verHttp = myHttp.ProtocolVersion;
                        if (verHttp.ToString() != "1.1")
                        {
                            bIsResumebd = false;
                        }
                        // The timeout is in milliseconds and applies to GetResponse.
                        myHttp.Timeout = 30000;// 30 s
                        // A range is requested only when resuming, when bytes are already on disk,
                        // and when the start position does not come from a kept target.
                        bool bRange = (bIsResumebd) && (iPosition > 0) && (ifileoper != ifinished);
                        if (bRange)
                        {
                            myHttp.AddRange((int)iPosition);
                        }

                        myresp = (HttpWebResponse)myHttp.GetResponse();
                        // Reset after each successful response, so the limit counts only
                        // consecutive failures.
                        itryagaintimes = 0;
                        // If the server answers a range request with anything other than 206, the
                        // whole body follows. The temporary file is therefore truncated and
                        // counting restarts at zero.
                        if (bRange && myresp.StatusCode != HttpStatusCode.PartialContent)
                        {
                            fs.SetLength(0);
                            iPosition = 0;
                            bRange = false;
                        }

                        // Without a range, a whole file as long as the data already on disk, or an
                        // unknown length while data already exists, counts as done. ProcessDownLoad
                        // becomes 100 without raising the event or renaming.
                        if (((!bRange) && (iPosition == myresp.ContentLength)) || ((iPosition > 0) && (myresp.ContentLength == -1)))
                        {
                            if (fs != null)
                            {
                                fs.Close();
                            }
                            if (ns != null)
                            {
                                ns.Close();
                            }
                            ProcessDownLoad = 100;
                            return;
                        }
                        // A kept target (replace off) of another length is neither done nor
                        // written into: fs is its read-only stream, so the download fails.
                        if (ifileoper == ifinished)
                        {
                            myresp.Close();
                            fs.Close();
                            ProcessDownLoad = -1;
                            _downloadChangeEvent((int)ProcessDownLoad);
                            return;
                        }

                        ns = myresp.GetResponseStream();//打开流

                        // When resuming, ContentLength is only the remaining part. For example,
                        // 4096 bytes on disk and a ContentLength of 6000 give FileLength 10096 and
                        // DownLoadLength 4096.
                        if (bIsResumebd)
                        {
                            FileLength = iPosition + myresp.ContentLength;
                            DownLoadLength = iPosition;
                        }
                        else
                        {
                            FileLength = myresp.ContentLength;
                        }

                        Type = myresp.ContentType;

                    }
                    catch (WebException ee)
                    {
                        Console.WriteLine(ee.ToString());
                        bdisconnect = true;
                        return;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.ToString());

                        //增加超时次数
                        bdowload = true;
                        if (itryagaintimes > imaxtrytimes)
                        {
                            itryagaintimes = 0;
                            Console.WriteLine(ex.ToString());
                            error_message = ex.ToString();
                            ProcessDownLoad = -1;
                            Console.WriteLine("Line 394");
                            _downloadChangeEvent((int)ProcessDownLoad);
                            return;
                        }
                        ++itryagaintimes;
                    }
                }
                #endregion
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                error_message = e.ToString();
                ProcessDownLoad = -1;
                Console.WriteLine("Line 408");
                _downloadChangeEvent((int)ProcessDownLoad);
                return;
            }
            // Reached only after the loop leaves with a response stream open.
            BeginGetAndWritedata();
        }
        /// <summary>
        /// Copies the response into fs in 512-byte chunks until Read returns 0. The temporary file
        /// is renamed only when the counted bytes show the body is complete.
        /// </summary>
        private void BeginGetAndWritedata()
        {
            try
            {
                if (fs != null)
                {
                    Byte[] bufferbyte = new Byte[512];
                    int allbyte = 0;
                    allbyte = ns.Read(bufferbyte, 0, 512);//读入数据流
                    DownLoadLength += allbyte;
                    while (allbyte > 0)//数据流不为空
                    {
                        // While suspended, the loop spins without reading or writing until Resume
                        // clears the flag or the thread is aborted.
                        if (!_Suspended)
                        {
                            fs.Write(bufferbyte, 0, allbyte);//写入数据流

                            allbyte = ns.Read(bufferbyte, 0, 512);//读入数据流
                            DownLoadLength += allbyte;
                            // Progress is the percentage minus one, floored at 0, so it stays at
                            // most 99 until renamefile sets 100. For example, 5000 of 10000 bytes
                            // gives 49, and all 10000 give 99. A negative FileLength gives a
                            // negative value, so progress stays 0.
                            if (DownLoadLength * 100 / FileLength - 1 < 0)
                            {
                                ProcessDownLoad = 0;
                            }
                            else
                            {
                                ProcessDownLoad = DownLoadLength * 100 / FileLength - 1;
                            }
                        }
                    }
                    // When the length is unknown and some data was written, progress is set to 99
                    // so the file is still renamed.
                    if (FileLength == -1 && fs.Length > 0)
                    {
                        ProcessDownLoad = 99;
                    }
                    // This equals 99 only when DownLoadLength equals FileLength. A body that ends
                    // short leaves the temporary file in place under its suffixed name.
                    if (ProcessDownLoad == 99)
                    {
                        renamefile();
                    }
                }
                else
                {
                    // Reports failure for a missing file stream unless the download was already
                    // marked done.
                    if (ProcessDownLoad != 100)
                    {
                        ProcessDownLoad = -1;
                        Console.WriteLine("Line 451");
                        _downloadChangeEvent((int)ProcessDownLoad);
                    }

                }
                //关闭
                if (fs != null)
                {
                    fs.Close();
                }
                if (ns != null)
                {
                    ns.Close();
                }
            }
            catch (System.IO.IOException exp)
            {
                error_message = "client disconnected:" + exp.ToString();
                bdisconnect = true;
                //关闭
                if (fs != null)
                {
                    fs.Close();
                }
                if (fstmp != null)
                {
                    fstmp.Close();
                }
                if (ns != null)
                {
                    ns.Close();
                }
                Console.WriteLine(exp.ToString());
            }
            catch (Exception e)
            {
                error_message = "download failed:" + e.ToString();
                //关闭
                if (fs != null)
                {
                    fs.Close();
                }
                if (ns != null)
                {
                    ns.Close();
                }
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Runs only after Stop or Abort has set _IsStopped. Unless progress is 100, it deletes the
        /// target as well, including a target that existed before this download.
        /// </summary>
        private void stopdownload()
        {
            if (!_IsStopped)
            {
                return;
            }
            try
            {
                if (fs != null)
                {
                    fs.Close();
                }
                if (fstmp != null)
                {
                    fstmp.Close();
                }
                if (ProcessDownLoad != 100)
                {
                    ProcessDownLoad = 0;
                    File.Delete(save_Path + fileName);
                    File.Delete(save_Path + tmpFilename);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("download closed" + e.ToString());
                error_message = "download closed" + e.ToString();
            }
        }
        /// <summary>
        /// Closes both file handles, removes any file with the target name, moves the temporary
        /// file into its place and sets progress to 100. It raises the event with the final
        /// progress, which stays 99 if a step before setting 100 throws.
        /// </summary>
        private void renamefile()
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

                if (File.Exists(save_Path + fileName))
                {
                    //已经存在这个名字的军令，删除
                    File.Delete(save_Path + fileName);
                }
                if (File.Exists(save_Path + tmpFilename))
                {
                    //重命名文件
                    File.Move(save_Path + tmpFilename, save_Path + fileName);
                }
                ProcessDownLoad = 100;
            }
            catch (Exception e)
            {
                error_message = e.ToString();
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
                }
                catch (Exception e2)
                {
                    error_message = e2.ToString();
                    // Code 405 is raised only when closing the handles fails again inside the
                    // first error handler.
                    _downloadChangeEvent(405);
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
            _downloadChangeEvent((int)ProcessDownLoad);
        }
    }
}
