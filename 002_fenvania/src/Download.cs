/*
 * Downloads one URL into a folder on a background thread. It writes first to a temporary file
 * named after the target with ".vibe" appended, and renames that file over the target once the
 * data is complete. Start launches DownLoadStart, which prepares the folder, an empty placeholder
 * at the target path and the temporary file, then opens the HTTP response, with a byte range when
 * resuming. DownLoadStart then hands off to BeginGetAndWritedata for the block copy and to
 * renamefile for the final move. Suspend and Resume share one mutex with the copy loop so the copy
 * can pause between 512-byte blocks. Results reach callers as integers through
 * DownloadChangeEvent: 404 for an existing target, 405 for a delete or rename failure, -1 for
 * failure, and the final percentage.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace fenvania
{
    //声明下载进度委托
    public delegate void DownloadDelegate(int i);

    /// <summary>
    /// One instance serves one download, and its fields are shared between the caller's thread
    /// (Start, Stop, Suspend and property reads) and the download thread.
    /// </summary>
    public class DownLoadFileThread
    {
        //レスポンスストリーム
        Stream ns;
        //保存先ファイル
        FileStream fstmp;
        //一時ファイルのFileStream
        FileStream fs;
        //一時ファイル名
        string tmpFilename;

        /// <summary>
        /// Holds the text of the last exception caught and is overwritten by each later failure; it
        /// stays null if no step fails.
        /// </summary>
        public string error_message;

        //ダウンロードデータバイト数
        long DownLoadLength;

        //ダウンロードスレッド
        private Thread th;

        private bool _IsStopped;    //false
        private bool _Suspended;    //false
        /// <summary>
        /// _Started is set by Start and cleared only by Stop, so it stays true after the download
        /// thread ends on its own.
        /// </summary>
        private bool _Started;    //false
        //一時停止用ミューテックス
        private Mutex mUnique;
        //ファイル置き換え
        private bool _bisreplacefile;

        /// <summary>
        /// Url_Path ダウンロードURL
        /// </summary>
        private string url_Path;
        /// <summary>
        /// Save_Path保存パス
        /// </summary> 
        private string save_Path;
        /// <summary>
        /// strId ID
        /// </summary>
        private string strid;
        /// <summary>
        /// FileName ダウンロードファイル
        /// </summary>
        private string fileName;
        /// <summary>
        /// Type ダウンロードファイルの種類
        /// </summary>
        private string type;
        /// <summary>
        /// BIsResumebd 回復かどうか
        /// </summary>
        private bool bIsResumebd;
        /// <summary>
        /// ProcessDownLoad ダウンロード進捗
        /// </summary>
        private long processDownLoad;
        /// <summary>
        /// BIsPaused 一時停止
        /// </summary>
        public bool bIsPaused;
        /// <summary>
        /// FileLength ファイルの長さ
        /// </summary>
        private long fileLength;

        /// <summary>
        /// 代理を送る
        /// </summary>
        private event DownloadDelegate _downloadChangeEvent;

        /// <summary>
        /// 外部の参照に使用する代理
        /// </summary>
        public event DownloadDelegate DownloadChangeEvent
        {
            // The event is raised from the download thread, so handlers run there and not on the
            // thread that called Start.
            add { this._downloadChangeEvent += value; }
            remove { this._downloadChangeEvent -= value; }
        }
        /// <summary>
        /// Reports _Started rather than the thread's real state, so it returns true from Start
        /// until Stop, even after the download has finished or failed.
        /// </summary>
        public bool bIsThreadAlive()
        {
            if (_Started == false)
            {
                return false;
            }
            return true;
        }
        public void Start()
        {
            // A second Start while _Started is true does nothing; after Stop, a new thread is
            // built and DownLoadStart runs again with the same settings.
            if (this._Started == false)
            {
                //新しいスレッドを構築するDownLoadStart がスレッドのメソッド  
                this.th = new Thread(new ThreadStart(this.DownLoadStart));
                this._IsStopped = false;
                this._Started = true;
                th.Start();
            }
        }

        public void Suspend()
        {
            if (this._Started == true && this._Suspended == false)
            {
                this._Suspended = true;
                // Suspend takes the mutex on the caller's thread and the download loop waits on it
                // between blocks. A Mutex is owned by the thread that took it, so Resume must be
                // called from that same thread or ReleaseMutex throws.
                mUnique.WaitOne();
            }
        }

        public void Resume()
        {
            if (this._Started == true && this._Suspended == true)
            {
                this._Suspended = false;
                // Once released, the copy loop's WaitOne succeeds again, and the loop goes back to
                // taking and releasing the mutex once per block.
                mUnique.ReleaseMutex();
            }
        }

        public void Stop()
        {
            if (this._Started == true)
            {
                // Resume runs before Abort so that the mutex held by Suspend is released rather
                // than left owned.
                if (this._Suspended == true)
                {
                    this.Resume();
                }

                this._Started = false;
                _IsStopped = true;
                th.Abort();
            }
            // stopdownload runs even when nothing was started; it resets ProcessDownLoad to 0 and
            // closes the temporary file stream, while the file itself stays on disk for a later
            // resume.
            stopdownload();
        }

        public DownLoadFileThread(string dwUrl_Path, string dwSave_Path, string dwfileName, string strfileid)
        {
            url_Path = dwUrl_Path;
            save_Path = dwSave_Path;
            fileName = dwfileName;
            // The temporary name keeps the target name and adds ".vibe"; both files live in
            // save_Path.
            tmpFilename = dwfileName + ".vibe";
            strid = strfileid;
            this.processDownLoad = 0;
            this.bIsResumebd = false;
            // The mutex is created unowned, so the copy loop passes WaitOne freely until Suspend
            // takes it.
            this.mUnique = new Mutex();
            this._IsStopped = false;
            this._Suspended = false;
            this._Started = false;
        }

        public bool _bIsReplaceFile
        {
            get
            {
                return this._bisreplacefile;
            }
            set
            {
                this._bisreplacefile = value;
            }
        }
        public string Url_Path {
            get{
                return url_Path;
            }
            set {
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
        public string strId
        {
            get
            {
                return strid;
            }
            set
            {
                strid = value;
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
        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
        public bool BIsResumebd
        {
            get
            {
                return bIsResumebd;
            }
            set
            {
                bIsResumebd = value;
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
        /// Read-only view of the pause state; Suspend and Resume are its only writers.
        /// </summary>
        public bool m_Suspended
        {
            get { return _Suspended; }
        }

        private void DownLoadStart()
        {
            //保存ディレクトリが存在しない場合は作成する
            try
            {
                if (!Directory.Exists(save_Path))
                {
                    Directory.CreateDirectory(save_Path);
                }
            }
            catch (System.Exception e)
            {
            }
            //ダウンロードファイルが存在しているチェックファイル名称
            if (File.Exists(save_Path + fileName))
            {
                // 404 is raised whenever the target exists, before the replace flag is checked, so
                // a replacing download reports 404 and then carries on.
                _downloadChangeEvent(404);
                //上書きするかどうか
                if (!_bisreplacefile)
                {
                    // Without the replace flag the thread ends here and raises no further event.
                    return;
                }
                else
                {
                    try
                    {
                        File.Delete(save_Path + FileName);
                    }
                    catch (System.Exception e)
                    {
                        // A target that cannot be deleted ends the download with 405.
                        _downloadChangeEvent(405);
                        return;
                    }
                }
            }

            //ダウンロードファイル、回復するかどうか
            // Paths are built by plain concatenation, so save_Path must end with a directory
            // separator.
            string fileDownTmp = tmpFilename;
            // Counts the bytes already in the temporary file; it stays 0 unless an existing file
            // is being resumed.
            long tmplength = 0;
            try
            {
                // A save folder that could not be made fails here and is reported below.
                fstmp = File.Create(save_Path + fileName);
                if (File.Exists(save_Path + tmpFilename))
                {
                    if (bIsResumebd == true)
                    {
                        fs = File.OpenWrite(save_Path + tmpFilename);
                        tmplength = fs.Length;
                        // OpenWrite leaves the position at 0, so seeking by the current length
                        // from Current lands at the end and new data is appended; with 1024 bytes
                        // on disk, writing starts at offset 1024.
                        fs.Seek(tmplength, SeekOrigin.Current);
                    }
                    else
                    {
                        // Without resume, an old temporary file is discarded and the data starts
                        // again from byte 0.
                        File.Delete(save_Path + tmpFilename);
                        fs = new FileStream(save_Path + fileDownTmp, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                        fs.Seek(0, SeekOrigin.Begin);
                    }
                }
                else
                {
                    fs = new FileStream(save_Path + fileDownTmp, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    fs.Seek(0, SeekOrigin.Begin);
                }
            }
            catch (System.Exception e)
            {
                processDownLoad = -1;
                DeletePlaceholder();
                //保存パスが無効です
                _downloadChangeEvent((int)processDownLoad);
                error_message = (e.ToString());
                return;
            }
            try
            {
                HttpWebRequest ReWeb = (HttpWebRequest)WebRequest.Create(url_Path);
                ReWeb.Timeout = 8000;
                WebResponse wrsp = ReWeb.GetResponse();
                // Without resume tmplength is 0, so this matches only an empty body; with resume,
                // a temporary file already as long as the whole response counts as finished and is
                // only renamed.
                if (tmplength == wrsp.ContentLength)
                {
                    //ダウンロード済み
                    if (fs != null)
                        fs.Close();
                    if (ns != null)
                        ns.Close();
                    processDownLoad = 100;
                    renamefile();
                    return;
                }
                else
                {
                    if (bIsResumebd == true)
                    {
                        // The range asks the server for the bytes after those already on disk. The
                        // cast limits the resume offset to int range. A sent request can't take a
                        // range, so a new one is sent with the range applied.
                        if (tmplength > 0)
                        {
                            wrsp.Close();
                            ReWeb = (HttpWebRequest)WebRequest.Create(url_Path);
                            ReWeb.Timeout = 8000;
                            ReWeb.AddRange((int)tmplength);
                            wrsp = ReWeb.GetResponse();
                            // A server that ignores the range sends the whole file, which then
                            // replaces the part on disk.
                            if (((HttpWebResponse)wrsp).StatusCode != HttpStatusCode.PartialContent)
                            {
                                fs.SetLength(0);
                                tmplength = 0;
                            }
                        }
                    }
                }
                //読み取りブロックデータ
                ns = wrsp.GetResponseStream();
                if (bIsResumebd == true)
                {
                    // A partial response's ContentLength counts only the remaining bytes, so the
                    // total adds what is on disk. With 1024 bytes kept and 3072 remaining,
                    // fileLength is 4096 and DownLoadLength starts at 1024, so progress resumes
                    // from 25.
                    fileLength = tmplength + wrsp.ContentLength;
                    DownLoadLength = tmplength;
                }
                else
                {
                    fileLength = wrsp.ContentLength;
                }
                type = wrsp.ContentType;
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.ToString());
                error_message = (e.ToString());
                //接続に失敗しました
                processDownLoad = -1;
                DeletePlaceholder();
                _downloadChangeEvent((int)processDownLoad);
                if (fs != null)
                    fs.Close();
                if (ns != null)
                    ns.Close();
                // The temp file can only be deleted once its stream is closed.
                File.Delete(save_Path + fileDownTmp);
                return;
            }
            //ダウンロード開始
            BeginGetAndWritedata();
        }
        //ダウンロード閉じる
        public void stopdownload()
        {
            try
            {
                // Resetting to 0 marks the download as unfinished for anyone polling
                // ProcessDownLoad.
                processDownLoad = 0;
                if (fs != null)
                    fs.Close();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("download closed"+e.ToString());
                error_message = "download closed" + e.ToString();
            }
        }
        //ダウンロードしたファイルの名前を変更する
        private void renamefile()
        {
            try
            {
                // Both streams are closed first, because the placeholder must be closed to be
                // deleted and the temporary file must be closed to be moved onto its name.
                if (fstmp != null)
                    fstmp.Close();
                if (fs != null)
                    fs.Close();
                File.Delete(save_Path + fileName);
                File.Move(save_Path + tmpFilename, save_Path + fileName);
            }
            catch (IOException e)
            {
                // An IOException gets one more identical attempt, and a failure on that second try
                // raises 405 and sets -1. The closing event after the try therefore carries 100 on
                // success or -1 when both tries fail.
                error_message =(e.ToString());
                try
                {
                    if (fstmp != null)
                        fstmp.Close();
                    if (fs != null)
                        fs.Close();
                    File.Delete(save_Path + fileName);
                    File.Move(save_Path + tmpFilename, save_Path + fileName);
                }
                catch (System.Exception e2)
                {
                    error_message = (e2.ToString());
                    _downloadChangeEvent(405);
                    processDownLoad = -1;
                    if (fs != null)
                        fs.Close();
                    if (ns != null)
                        ns.Close();
                }
            }

            //進捗を通知
            _downloadChangeEvent((int)processDownLoad);
        }
        //ダウンロード開始
        private void BeginGetAndWritedata()
        {
            try
            {
                if (fs != null)//ダウンロードしたファイルが存在【はい】
                {
                    byte[] nbytes = new byte[512];
                    int nReadSize = 0;
                    // The first block is read and counted before the loop, so each pass writes the
                    // block in hand and then reads the next one.
                    nReadSize = ns.Read(nbytes, 0, 512);
                    DownLoadLength += nReadSize;//ダウンロードしたデータバイト数
                    while (nReadSize > 0)
                    {
                        // Waits here while Suspend holds the mutex.
                        mUnique.WaitOne();
                        mUnique.ReleaseMutex();
                        fs.Write(nbytes, 0, nReadSize);
                        nReadSize = ns.Read(nbytes, 0, 512);
                        DownLoadLength += nReadSize;//ダウンロードしたデータバイト数
                        // This is an integer percentage of the known total: with fileLength 2048,
                        // after 1536 bytes it is 1536*100/2048 = 75. The final read of 0 bytes
                        // recomputes it once more, so a complete body ends at exactly 100.
                        processDownLoad = DownLoadLength * 100 / fileLength;
                    }
                    // An unknown length (-1) gives no percentage, so the data written is taken as
                    // complete.
                    if (fileLength == -1 && fs.Length > 0)
                    {
                        processDownLoad = 100;
                    }
                    // Only a value of exactly 100 leads to renamefile and its closing event; any
                    // other value leaves the temporary file in place for a later resume.
                    if (processDownLoad == 100)
                    {
                        renamefile();
                    }
                }
                else//ダウンロードしたファイルが存在【いいえ】
                {
                    //ダウンロード失敗
                    if (processDownLoad != 100)
                    {
                        // With no temporary file stream there is nothing to write, so -1 is
                        // reported unless the result already counts as finished.
                        processDownLoad = -1;
                        _downloadChangeEvent((int)processDownLoad);
                    }
                }
                //ストリームを閉じる
                if (fs != null)
                    fs.Close();
                if (ns != null)
                    ns.Close();
            }
            catch (System.Exception e)
            {
                // Any read or write error reports -1 and removes the empty placeholder at the
                // target path, but keeps the temporary file.
                error_message = ("download failed:" + e.ToString());
                DeletePlaceholder();
                processDownLoad = -1;
                _downloadChangeEvent((int)processDownLoad);
                if (fs != null)
                    fs.Close();
                if (ns != null)
                    ns.Close();
                System.Console.WriteLine(e.ToString());
            }
        }
        /// <summary>
        /// After a failure the empty target made at the start is closed and removed, so that a
        /// later download of the same name is not refused with 404. At 100 the download has
        /// already put the finished file in its place.
        /// </summary>
        private void DeletePlaceholder()
        {
            if (fstmp != null && processDownLoad != 100)
            {
                fstmp.Close();
                File.Delete(save_Path + fileName);
            }
        }
    }
}
