/*
 * Keeps a user's playlists for one region in playlist.xml. curList holds PlaylistItem_Dradefen
 * lists, each with an Id, a Name and a ContentList of ContentData items. The constructor creates
 * the folder and an empty file when absent, then loads the file. Each change method follows the
 * same cycle: ReadPlayListXml replaces curList from disk, the method edits curList, and
 * CreatePlayListXml writes all lists back through a side file. Lists are matched by Id, and items
 * within a list by position (playlist_index) or content id; the searches and AllCount use curList
 * as it stands, without reloading.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;

namespace fenvania
{
    public class LocalPlayListXml
    {
        /// <summary>
        /// Top-level entries are PlaylistItem_Dradefen objects, not ContentData, and every method
        /// here casts them accordingly.
        /// </summary>
        public ArrayList curList;
        private string m_strUserId;

        private string RelativePath;//playlist文件夹
        public string FilePath;//playlist.xml
        /// <summary>
        /// This class only ever sets it to true, at the end of a read that got through parsing. It
        /// therefore says only that at least one read has completed.
        /// </summary>
        public bool b_ply_ok;
        #region  构造函数

        /// <summary>
        /// The folder is made before the empty file, and the file before the read. ReadPlayListXml
        /// opens the file with FileMode.Open and throws if it is missing.
        /// </summary>
        public LocalPlayListXml(string strUserId, string strRegionInfo)
        {
            m_strUserId = strUserId;
            RelativePath = CommonStringPath.commonpath + m_strUserId + @"\" + strRegionInfo;
            FilePath = CommonStringPath.commonpath + m_strUserId + @"\" + strRegionInfo + @"\playlist.xml";
            curList = new ArrayList();
            //如果playlist.xml不存在，创建一个新的playlist.xml
            if (!Directory.Exists(RelativePath))
            {
                Directory.CreateDirectory(RelativePath);
            }

            if (!File.Exists(FilePath))
            {
                // Saves an empty playlist set so the read below finds a file.
                CreatePlayListXml(curList);
            }
            // A file that exists but cannot be parsed makes the constructor throw.
            ReadPlayListXml();
        }

        #endregion
        #region 创建一个PlayListXml

        /// <summary>
        /// 创建一个PlayListXml
        /// </summary>
        /// <returns></returns>
        private bool CreatePlayListXml(ArrayList PlayList)
        {
            // A null list returns false and writes nothing. An empty list writes a file with no
            // Playlist entries.
            if (PlayList == null)
            {
                return false;
            }
            TextWriter writer = null;
            try
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add("", "");

                XmlSerializer ser = new XmlSerializer(typeof(MyPlaylist_Dradefen), "");
                // Written to a side file first, so the saved file stays whole until the new one is
                // complete.
                writer = new StreamWriter(FilePath + ".tmp");
                MyPlaylist_Dradefen MyPlaylist = new MyPlaylist_Dradefen();

                // Lists keep their order, and each list's items keep theirs. An item's own
                // PlayListId and PlayListName are not stored; on read they are taken from the
                // enclosing list instead.
                Playlist_Dradefen[] playlist_Dradefen = new Playlist_Dradefen[PlayList.Count];
                for (int i = 0; i < PlayList.Count; i++)
                {
                    Playlist_Dradefen playlist_Dradefen1 = new Playlist_Dradefen();
                    playlist_Dradefen1.Name = ((PlaylistItem_Dradefen)PlayList[i]).Name;

                    playlist_Dradefen1.Id = ((PlaylistItem_Dradefen)PlayList[i]).Id;
                    Content_Dradefen[] content = new Content_Dradefen[((PlaylistItem_Dradefen)PlayList[i]).ContentList.Count];

                    for (int j = 0; j < content.Length; j++)
                    {
                        ContentData item = ((ContentData)(((PlaylistItem_Dradefen)PlayList[i]).ContentList[j]));
                        // playlist_index is set to j, the item's position in the list being
                        // written. This matches the value ReadPlayListXml gives the same item on
                        // the next read.
                        item.playlist_index = j;
                        Content_Dradefen content1 = new Content_Dradefen();
                        TypeUrl_Dradefen PremiumURI_Dradefen = new TypeUrl_Dradefen();
                        PremiumURI_Dradefen.URI = item.PremiumURI.Value;
                        PremiumURI_Dradefen.MIMEType = item.PremiumURI.MIMEType;
                        content1.PremiumURI = PremiumURI_Dradefen;

                        TypeUrl_Dradefen PreviewURI_Dradefen = new TypeUrl_Dradefen();
                        PreviewURI_Dradefen.URI = item.PreviewURI.Value;
                        PreviewURI_Dradefen.MIMEType = item.PreviewURI.MIMEType;
                        content1.PreviewURI = PreviewURI_Dradefen;

                        TypeUrl_Dradefen DownloadURI_Dradefen = new TypeUrl_Dradefen();
                        DownloadURI_Dradefen.URI = item.DownloadURI.Value;
                        DownloadURI_Dradefen.MIMEType = item.DownloadURI.MIMEType;
                        content1.DownloadURI = DownloadURI_Dradefen;
                        Attr_Dradefen[] attr_Dradefen = new Attr_Dradefen[item.AttrList.Count];
                        for (int k = 0; k < item.AttrList.Count; k++)
                        {
                            Attr_Dradefen attr_Dradefen1 = new Attr_Dradefen();
                            attr_Dradefen1.AttrName = ((AttrItem)(item.AttrList[k])).AttrName;
                            attr_Dradefen1.AttrValue = ((AttrItem)(item.AttrList[k])).AttrValue;
                            attr_Dradefen[k] = attr_Dradefen1;
                        }
                        content1.Attr = attr_Dradefen;
                        content1.CoverPicURI1 = item.CoverPicURI1;
                        content1.CoverPicURI2 = item.CoverPicURI2;
                        content1.IsFree = item.IsFree;
                        content1.Name = item.Name;
                        content1.osset = item.osset;
                        content1.Paid = item.Paid;
                        content1.PlayerType = item.PlayerType;
                        content1.SPContentID = item.SPContentID;
                        content1.ContentID = item.ContentID;
                        content1.SPID = item.SPID;
                        content1.ContentType = item.ContentType;
                        content1.Tag1 = item.Tag1;
                        content1.Tag2 = item.Tag2;
                        content1.MainCategoryName = item.MainCategoryName;
                        content1.MainCategoryID = item.MainCategoryID;
                        content1.SubCategoryName = item.SubcategoryName;
                        content1.SubCategoryID = item.SubcategoryID;
                        content1.UserId = item.UserId;
                        content1.LocaleInfo = item.LocaleInfo;
                        content1.RegionInfo = item.RegionInfo;
                        content[j] = content1;
                    }
                    playlist_Dradefen1.Content = content;
                    playlist_Dradefen[i] = playlist_Dradefen1;
                }

                MyPlaylist.Playlist = playlist_Dradefen;

                ser.Serialize(writer, MyPlaylist, ns);
                // The writer is closed and cleared before the swap. This releases the side file
                // and keeps the catch block from closing it again.
                writer.Close();
                writer = null;
                // File.Replace with a null backup name keeps no copy of the old file. File.Move
                // handles the first save, when no file exists yet.
                if (File.Exists(FilePath))
                    File.Replace(FilePath + ".tmp", FilePath, null);
                else
                    File.Move(FilePath + ".tmp", FilePath);
            }
            catch
            {
                // Any exception closes an open writer and returns false. The previously saved
                // playlist.xml is left unchanged.
                if (writer != null)
                    writer.Close();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 读取一个播放列表
        /// </summary>
        /// <returns></returns>
        public ArrayList ReadPlayListXml()
        {
            XmlSerializer ser = new XmlSerializer(typeof(MyPlaylist_Dradefen), "");
            // FileMode.Open throws if playlist.xml is missing. A parse error from Deserialize also
            // reaches the caller.
            FileStream fs = new FileStream(FilePath, FileMode.Open);
            MyPlaylist_Dradefen MyPlaylist = (MyPlaylist_Dradefen)ser.Deserialize(fs);
            if (fs != null)
                fs.Close();
            ArrayList TempList = new ArrayList();

            // A null or empty Playlist array gives an empty curList.
            if (MyPlaylist.Playlist != null && MyPlaylist.Playlist.Length > 0)
            {
                for (int i = 0; i < MyPlaylist.Playlist.Length; i++)
                {
                    PlaylistItem_Dradefen playlistItem = new PlaylistItem_Dradefen();
                    playlistItem.Name = MyPlaylist.Playlist[i].Name;
                    playlistItem.Id = MyPlaylist.Playlist[i].Id;
                    // A list saved with no items comes back with a null or empty Content array. It
                    // is kept as an empty list.
                    if (MyPlaylist.Playlist[i].Content != null)
                    {
                        for (int j = 0; j < MyPlaylist.Playlist[i].Content.Length; j++)
                        {
                            ContentData Item = new ContentData();
                            // Positions restart at 0 for each list. DeleteItem relies on this
                            // value to remove by position.
                            Item.playlist_index = j;
                            Content_Dradefen Content = MyPlaylist.Playlist[i].Content[j];
                            Item.CoverPicURI1 = Content.CoverPicURI1;
                            Item.CoverPicURI2 = Content.CoverPicURI2;
                            Item.Name = Content.Name;
                            Item.SPID = Content.SPID;
                            Item.ContentType = Content.ContentType;
                            Item.SPContentID = Content.SPContentID;
                            Item.ContentID = Content.ContentID;
                            Item.PlayerType = Content.PlayerType;
                            Item.IsFree = Content.IsFree;
                            Item.Paid = Content.Paid;
                            Item.Tag1 = Content.Tag1;
                            Item.Tag2 = Content.Tag2;
                            Item.osset = Content.osset;
                            Item.MainCategoryName = Content.MainCategoryName;
                            Item.SubcategoryName = Content.SubCategoryName;
                            Item.MainCategoryID = Content.MainCategoryID;
                            Item.SubcategoryID = Content.SubCategoryID;
                            // Each item is tagged with its list's Id and Name, which the file
                            // stores only on the list. AddItem and DeleteItem use PlayListId to
                            // find the list again.
                            Item.PlayListId = playlistItem.Id;
                            Item.PlayListName = playlistItem.Name;
                            Item.PreviewURI.Value = Content.PreviewURI.URI;
                            Item.PreviewURI.MIMEType = Content.PreviewURI.MIMEType;
                            Item.PremiumURI.Value = Content.PremiumURI.URI;
                            Item.PremiumURI.MIMEType = Content.PremiumURI.MIMEType;
                            Item.DownloadURI.Value = Content.DownloadURI.URI;
                            Item.DownloadURI.MIMEType = Content.DownloadURI.MIMEType;
                            Item.UserId = Content.UserId;
                            Item.RegionInfo = Content.RegionInfo;
                            Item.LocaleInfo = Content.LocaleInfo;

                            if (Content.Attr != null)
                            {
                                for (int k = 0; k < Content.Attr.Length; k++)
                                {
                                    AttrItem AttrList = new AttrItem();
                                    AttrList.Index = Content.Attr[k].Index;
                                    AttrList.AttrName = Content.Attr[k].AttrName;
                                    AttrList.AttrValue = Content.Attr[k].AttrValue;
                                    Item.AttrList.Add(AttrList);
                                }
                            }
                            playlistItem.ContentList.Add(Item);
                        }
                    }
                    TempList.Add(playlistItem);
                }
            }
            // curList is replaced by a new list, not edited. An ArrayList returned earlier is no
            // longer the one this object changes.
            curList = TempList;
            b_ply_ok = true;
            return curList;
        }
        #endregion
        /// <summary>
        /// 添加project到一个Playlist
        /// </summary>
        /// <param name="Item"></param>
        public ArrayList AddItem(ContentData Item)
        {
            // The cap of 200 counts items over all lists in curList as it stood before this call,
            // ahead of the re-read. At 200 or more, the call changes nothing, writes nothing and
            // returns curList, with no other signal to the caller.
            if (AllCount() >= 200)
            {
                return curList;
            }
            // The re-read comes after the cap check, so the insert is made on the saved lists.
            ReadPlayListXml();
            bool b = false;
            //找到列表
            for (int i = 0; i < curList.Count; i++)
            {
                PlaylistItem_Dradefen TempList = (PlaylistItem_Dradefen)curList[i];
                // Only the first list with a matching Id gets the item, appended at its end. Items
                // already in the list are not checked for duplicates.
                if (TempList.Id == Item.PlayListId)
                {
                    TempList.ContentList.Add(Item);
                    curList[i] = TempList;
                    b = true;
                    break;
                }
            }
            //没有要添加的列表，就创建一个新的
            if (!b)
            {
                // If no list matches the item's PlayListId, a new list named after the item is
                // created and added after the existing lists.
                PlaylistItem_Dradefen list = new PlaylistItem_Dradefen();
                list.Name = Item.PlayListName;
                list.Id = Item.PlayListId;
                list.ContentList.Add(Item);
                curList.Add(list);
            }
            // curList keeps the change even when this write returns false.
            CreatePlayListXml(curList);
            return curList;
        }

        /// <summary>
        /// 添加一个新的列表
        /// </summary>
        /// <param name="PlayListName"></param>
        /// <param name="PlayListId"></param>
        public ArrayList AddOnePlayList(string PlayListName,string PlayListId)
        {
            // No check is made for an existing list with the same Id, so a duplicate Id adds a
            // second list. AddItem, Rename and DeleteOnePlayList stop at the first match.
            // DeleteItem and DeleteAllItem act on every list with that Id.
            ReadPlayListXml();
            PlaylistItem_Dradefen list = new PlaylistItem_Dradefen();
            list.Name = PlayListName;
            list.Id = PlayListId;
            // An empty ContentList is stored as a list with no Content entries. On read, it comes
            // back as an empty list.
            list.ContentList = new ArrayList();
            curList.Add(list);
            CreatePlayListXml(curList);
            return curList;
        }
       
        /// <summary>
        /// 从playlist.xml删除一个project
        /// 总列表不显示tagPage播放按钮,解决标记播放的索引后再次同一个播放的bug
        /// </summary>
        /// <param name="Item"></param>
        public ArrayList DeleteItem(ContentData Item)
        {
            // Every list whose Id equals Item.PlayListId is visited, because the outer loop does
            // not stop at a match.
            ReadPlayListXml();
            //找到列表
            for (int i = 0; i < curList.Count; i++)
            {
                PlaylistItem_Dradefen TempList = (PlaylistItem_Dradefen)curList[i];
                if (TempList.Id == Item.PlayListId)
                {
                    // playlist_index is the item's position in its list as set by ReadPlayListXml
                    // or CreatePlayListXml. -1 means no position is known, so the entry is found
                    // by its content id below and removed there.
                    if (Item.playlist_index != -1)
                    {
                        // Removal by position expects playlist_index to lie within this list. An
                        // index outside 0 to Count-1 makes RemoveAt throw, which reaches the
                        // caller with nothing saved.
                        TempList.ContentList.RemoveAt(Item.playlist_index);
                    }
                    //没有索引项播放，就是列表中没有，这时候就遍历

                    for (int j = 0; j < TempList.ContentList.Count; j++)
                    {
                        // Example with list [A,B,C] and Item B at index -1: B is found at j = 1,
                        // removed, and Item.playlist_index becomes 1. Example with Item B at index
                        // 1: RemoveAt(1) has already taken B, this search finds no B in [A,C], and
                        // the index stays 1.
                        if (((ContentData)(TempList.ContentList[j])).SPContentID == Item.SPContentID)
                        {
                            if (Item.playlist_index == -1)
                            {
                                TempList.ContentList.RemoveAt(j);
                            }
                            Item.playlist_index = j;
                            break;
                        }
                    }
                }
            }
            // The lists are written back even when no list or item matched, so the saved content
            // is then unchanged.
            CreatePlayListXml(curList);
            return curList;
        }

        /// <summary>
        /// 从playlist.xml删除一个列表所有
        /// </summary>
        /// <param name="Item"></param>
        public ArrayList DeleteAllItem(ContentData Item)
        {
            // Empties every list whose Id equals Item.PlayListId but keeps the list itself, with
            // its Id and Name. Only PlayListId is read from Item.
            ReadPlayListXml();
            //找到列表
            for (int i = 0; i < curList.Count; i++)
            {
                PlaylistItem_Dradefen TempList = (PlaylistItem_Dradefen)curList[i];
                if (TempList.Id == Item.PlayListId)
                {
                    TempList.ContentList.Clear();
                }
            }
            CreatePlayListXml(curList);
            return curList;
        }
        /// <summary>
        /// 删除一个播放列表
        /// </summary>
        /// <param name="PlayListId"></param>
        /// <returns></returns>
        public ArrayList DeleteOnePlayList(string PlayListId)
        {
            
            // Removes the first list with the given Id together with all its items. An unknown Id
            // leaves curList as read, and it is still written back.
            ReadPlayListXml();
            //找到列表
            for (int i = 0; i < curList.Count; i++)
            {
                PlaylistItem_Dradefen TempList = (PlaylistItem_Dradefen)curList[i];
                if (TempList.Id == PlayListId)
                {
                    curList.RemoveAt(i);
                    break;
                }
            }
            CreatePlayListXml(curList);
            return curList;
        }

        /// <summary>
        /// 重命名播放列表
        /// </summary>
        /// <param name="PlayListId"></param>
        /// <param name="curname"></param>
        /// <returns></returns>
        public ArrayList Rename(string PlayListId, string curname)
        {
            // Items have no stored copy of the list name. After this write, every item read back
            // gets curname through ReadPlayListXml.
            ReadPlayListXml();
            //找到列表
            for (int i = 0; i < curList.Count; i++)
            {
                PlaylistItem_Dradefen TempList = (PlaylistItem_Dradefen)curList[i];
                if (TempList.Id == PlayListId)
                {
                    TempList.Name = curname;
                    curList[i] = TempList;
                    break;
                }
            }
            CreatePlayListXml(curList);
            return curList;
        }

        /// <summary>
        /// 移动到另外一个播放列表
        /// </summary>
        /// <param name="Item"></param>
        /// <returns></returns>
        public ArrayList MoveToAnotherPlayList(ContentData Item, string curname, string curid)
        {
            // DeleteItem runs first against the item's current PlayListId; the item is then
            // relabelled, and AddItem appends it to the list with curid, creating that list under
            // curname if none has that Id. When DeleteItem removed an entry, curList is one
            // shorter, so AddItem's cap check sees the reduced total and a move at 200 items still
            // goes through. If nothing was removed and the total is 200, the add is refused.
            DeleteItem(Item);
            Item.PlayListId = curid;
            Item.PlayListName = curname;
            AddItem(Item);
            return curList;
        }
        
        /// <summary>
        /// 搜索Name包含的song
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public ArrayList SearchByKey(string key)
        {
            // Searches all lists in curList order without re-reading, using the same case- and
            // space-insensitive match as the history search. For example, the key "A b" reduces to
            // "ab" and matches the name "CAB". An item found in more than one list is returned
            // once per list.
            ArrayList _result = new ArrayList();
            try
            {
                if (curList != null && curList.Count > 0)
                {
                    for (int i = 0; i < curList.Count; i++)
                    {
                        PlaylistItem_Dradefen pl = (PlaylistItem_Dradefen)curList[i];
                        if (pl.ContentList != null && pl.ContentList.Count > 0)
                        {
                            for (int j = 0; j < pl.ContentList.Count; j++)
                            {
                                ContentData ctnt = (ContentData)pl.ContentList[j];

                                string _name = ctnt.Name.ToLower();
                                _name = _name.Replace(" ", "");
                                string _key = key.ToLower();
                                _key = _key.Replace(" ", "");//去掉空格
                                if (_name.Contains(_key))
                                {
                                    _result.Add(ctnt);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The result is null here only when curList is null; with no lists it is an
                    // empty list. Callers must handle both.
                    return curList == null ? null : _result;
                }
                return _result;
            }
            catch
            {
                // Any exception, such as one from a null Name or a null key, returns null rather
                // than a partial result.
                return null;
            }
        }
        /// <summary>
        /// Returns the items of the first list with that Id, in stored order, in a new ArrayList.
        /// An unknown Id or an empty list gives an empty result. A null curList or any exception
        /// gives null.
        /// </summary>
        public ArrayList SearchByPlayListId(string playlistid)
        {
            ArrayList _result = new ArrayList();
            try
            {
                if (curList != null && curList.Count > 0)
                {
                    for (int i = 0; i < curList.Count; i++)
                    {
                        PlaylistItem_Dradefen pl = (PlaylistItem_Dradefen)curList[i];
                        if (pl.Id == playlistid )
                        {
                            if (pl.ContentList != null && pl.ContentList.Count > 0)
                            {
                                for (int j = 0; j < pl.ContentList.Count; j++)
                                {
                                    ContentData ctnt = (ContentData)pl.ContentList[j];
                                    _result.Add(ctnt);
                                }
                            }
                            break;
                        }
                    }
                }
                else
                {
                    return curList == null ? null : _result;
                }

                return _result;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Totals the items over every list in curList without reading the file, so it reflects the
        /// last read or edit. An exception returns the partial sum reached so far.
        /// </summary>
        private int AllCount()
        {
            int allcount = 0;
            try
            {
                if (curList != null && curList.Count > 0)
                {
                    for (int i = 0; i < curList.Count; i++)
                    {
                        PlaylistItem_Dradefen pl = (PlaylistItem_Dradefen)curList[i];
                        if (pl.ContentList != null && pl.ContentList.Count > 0)
                        {
                            allcount = allcount + pl.ContentList.Count;
                        }
                    }
                }
                else
                {
                    return allcount;
                }

                return allcount;
            }
            catch
            {
                return allcount;
            }           
        }
    }
   
}
