/*
 * Keeps a per-user, per-region list of recently played items in history.xml, newest first and
 * capped at 200 entries. The constructor creates the folder and an empty file when they are
 * absent, then loads the file into curList. AddItem and DeleteItem each re-read the file into
 * curList, edit that list, and write the whole list back through CreateHistoryListXml.
 * CreateHistoryListXml maps every ContentData to the serializable Content_Dradefen shape, and
 * ReadHistoryListXml maps the stored entries back. SearchByKey works only on whatever curList last
 * held and does not read the file.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.IO;

namespace fenvania
{
    public class LocalHistoryListXml
    {
        //history.xml 将所有播放记录保存成文件，因为实现每种播放方式顺序不同
        //还不如保存最近播放的歌曲
        public ArrayList curList; 
        string m_strUserId;
        /// <summary>
        /// Full path of the saved list: commonpath, the user id, a backslash, the region string,
        /// then the file name history.xml. For user u1 and region r, that is commonpath followed by
        /// u1, r and history.xml, each separated by a backslash. Writes also use this path with
        /// .tmp appended.
        /// </summary>
        public string FilePath;
        /// <summary>
        /// Folder that holds history.xml. The constructor creates it so that the side file written
        /// next to FilePath can be created.
        /// </summary>
        string RelativePath;
        #region  构造函数
        /// <summary>
        /// Order matters here. The folder must exist before the empty file is written. The file
        /// must exist before ReadHistoryListXml, which opens it with FileMode.Open and throws if it
        /// is missing. A file that exists but does not parse as a History_Dradefen makes the
        /// constructor throw.
        /// </summary>
        public LocalHistoryListXml(string strUserId, string strRegionInfo)
        {
            m_strUserId = strUserId;
            RelativePath = CommonStringPath.commonpath + m_strUserId + @"\" + strRegionInfo;
            FilePath = CommonStringPath.commonpath + m_strUserId + @"\" + strRegionInfo + @"\history.xml";
            curList = new ArrayList();
            if (!Directory.Exists(RelativePath))
            {
                Directory.CreateDirectory(RelativePath);
            }
            if (!File.Exists(FilePath))
            {
                // Saves an empty History_Dradefen so the read below finds a file. curList is still
                // empty at this point.
                CreateHistoryListXml(curList);
            }
            ReadHistoryListXml();
        }
        #endregion
        /// <summary>
        /// 添加project到一个History
        /// </summary>
        /// <param name="Item"></param>
       public ArrayList AddItem(ContentData Item)
        {
            // Re-reading first makes the insert apply to what is saved on disk, and it replaces
            // any in-memory edits to curList.
            this.ReadHistoryListXml();
            // At the cap, the oldest entry (the last index) is dropped and the new one goes in
            // front, so the count stays 200. Example: 200 entries, RemoveAt(199) leaves 199, and
            // Insert(0) brings it back to 200. The next test then sees 200, which is not less than
            // 200, so the item is not inserted a second time.
            if (curList != null && curList.Count == 200)
            {
                curList.RemoveAt(199);
                curList.Insert(0, Item);
            }
            // Below the cap, the item is simply put in front. No check is made for an item already
            // in the list, so playing the same item again adds another entry.
            if (curList != null && curList.Count < 200)
            {
                curList.Insert(0, Item);
            }
            // curList keeps the change even when this write returns false.
            CreateHistoryListXml(curList);
            return curList;
        }
        /// <summary>
        /// 从history.xml删除一个project
        /// </summary>
        /// <param name="Item"></param>
        public ArrayList DeleteItem(ContentData Item)
        {
            this.ReadHistoryListXml();
            if (curList != null)
            {
                // The re-read list holds new objects, so the entry is found by its content id: the
                // first match goes. If none matches, the list is unchanged but is still written back.
                for (int i = 0; i < curList.Count; i++)
                {
                    if (((ContentData)curList[i]).SPContentID == Item.SPContentID)
                    {
                        curList.RemoveAt(i);
                        break;
                    }
                }
            }
            CreateHistoryListXml(curList);
            return curList;
        }
        #region 创建一个HistoryListXml
        /// <summary>
        /// 创建一个HistoryListXml
        /// </summary>
        /// <returns></returns>
        private bool CreateHistoryListXml(ArrayList HistoryList)
        {
            // A null list returns false and writes nothing. An empty list still produces a file,
            // with no Content entries.
            if (HistoryList == null) return false;
            TextWriter writer = null;
            try
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // An empty prefix and namespace pair keeps the serializer from adding the default
                // xsi and xsd namespace declarations to the root element.
                ns.Add("", "");

                XmlSerializer ser = new XmlSerializer(typeof(History_Dradefen), "");
                // Written to a side file first, so the saved file stays whole until the new one is
                // complete.
                writer = new StreamWriter(FilePath + ".tmp");

                History_Dradefen MyHistory = new History_Dradefen();

                // One Content_Dradefen is built per entry in the same order, so the first stored
                // entry is the newest item.
                Content_Dradefen[] HistoryList_Dradefen = new Content_Dradefen[HistoryList.Count];
                for (int i = 0; i < HistoryList.Count; i++)
                {
                    Content_Dradefen HistoryList_Dradefen1 = new Content_Dradefen();
                    TypeUrl_Dradefen PremiumURI_Dradefen = new TypeUrl_Dradefen();
                    PremiumURI_Dradefen.MIMEType = ((ContentData)HistoryList[i]).PremiumURI.MIMEType;
                    PremiumURI_Dradefen.URI = ((ContentData)HistoryList[i]).PremiumURI.Value;
                    HistoryList_Dradefen1.PremiumURI = PremiumURI_Dradefen;

                    TypeUrl_Dradefen PreviewURI_Dradefen = new TypeUrl_Dradefen();
                    PreviewURI_Dradefen.URI = ((ContentData)HistoryList[i]).PreviewURI.Value;
                    PreviewURI_Dradefen.MIMEType = ((ContentData)HistoryList[i]).PreviewURI.MIMEType;
                    HistoryList_Dradefen1.PreviewURI = PreviewURI_Dradefen;

                    TypeUrl_Dradefen DownloadURI_Dradefen = new TypeUrl_Dradefen();
                    DownloadURI_Dradefen.URI = ((ContentData)HistoryList[i]).DownloadURI.Value;
                    DownloadURI_Dradefen.MIMEType = ((ContentData)HistoryList[i]).DownloadURI.MIMEType;
                    HistoryList_Dradefen1.DownloadURI = DownloadURI_Dradefen;

                    // Only each attribute's name and value are carried into the stored entry.
                    Attr_Dradefen[] attr_Dradefen = new Attr_Dradefen[((ContentData)HistoryList[i]).AttrList.Count];
                    for (int j = 0; j < ((ContentData)HistoryList[i]).AttrList.Count; j++)
                    {
                    Attr_Dradefen attr_Dradefen1 = new Attr_Dradefen();
                    attr_Dradefen1.AttrName = ((AttrItem)((ContentData)HistoryList[i]).AttrList[j]).AttrName;
                    attr_Dradefen1.AttrValue = ((AttrItem)((ContentData)HistoryList[i]).AttrList[j]).AttrValue;
                    attr_Dradefen[j] = attr_Dradefen1;
                    }
                    HistoryList_Dradefen1.Attr = attr_Dradefen;
                    HistoryList_Dradefen1.CoverPicURI1 = ((ContentData)HistoryList[i]).CoverPicURI1;
                    HistoryList_Dradefen1.CoverPicURI2 = ((ContentData)HistoryList[i]).CoverPicURI2;
                    HistoryList_Dradefen1.IsFree = ((ContentData)HistoryList[i]).IsFree;
                    HistoryList_Dradefen1.Name = ((ContentData)HistoryList[i]).Name;
                    HistoryList_Dradefen1.osset = ((ContentData)HistoryList[i]).osset;
                    HistoryList_Dradefen1.Paid = ((ContentData)HistoryList[i]).Paid;
                    HistoryList_Dradefen1.PlayerType = ((ContentData)HistoryList[i]).PlayerType;
                    HistoryList_Dradefen1.SPContentID = ((ContentData)HistoryList[i]).SPContentID;
                    HistoryList_Dradefen1.ContentID = ((ContentData)HistoryList[i]).ContentID;
                    HistoryList_Dradefen1.SPID = ((ContentData)HistoryList[i]).SPID;
                    HistoryList_Dradefen1.ContentType = ((ContentData)HistoryList[i]).ContentType;
                    HistoryList_Dradefen1.Tag1 = ((ContentData)HistoryList[i]).Tag1;
                    HistoryList_Dradefen1.Tag2 = ((ContentData)HistoryList[i]).Tag2;
                    HistoryList_Dradefen1.MainCategoryName = ((ContentData)HistoryList[i]).MainCategoryName;
                    HistoryList_Dradefen1.MainCategoryID = ((ContentData)HistoryList[i]).MainCategoryID;
                    HistoryList_Dradefen1.SubCategoryName = ((ContentData)HistoryList[i]).SubcategoryName;
                    HistoryList_Dradefen1.SubCategoryID = ((ContentData)HistoryList[i]).SubcategoryID;
                    HistoryList_Dradefen1.UserId = ((ContentData)HistoryList[i]).UserId;
                    HistoryList_Dradefen1.LocaleInfo = ((ContentData)HistoryList[i]).LocaleInfo;
                    HistoryList_Dradefen1.RegionInfo = ((ContentData)HistoryList[i]).RegionInfo;

                    HistoryList_Dradefen[i] = HistoryList_Dradefen1;
                }

                MyHistory.Content = HistoryList_Dradefen;
                //序列化对象
                ser.Serialize(writer, MyHistory, ns);
                // The writer is closed and cleared before the swap. This releases the side file
                // before it is moved, and it keeps the catch block from closing the writer a
                // second time.
                writer.Close();
                writer = null;
                // File.Replace with a null backup name swaps the side file in without keeping the
                // old copy. File.Move is used when no saved file exists yet, so there is nothing
                // to replace.
                if (File.Exists(FilePath))
                    File.Replace(FilePath + ".tmp", FilePath, null);
                else
                    File.Move(FilePath + ".tmp", FilePath);
            }
            catch
            {
                // Any failure ends here, such as a cast error or a null member read during
                // mapping. The open writer is closed and false is returned, and the previously
                // saved file is left as it was.
                if (writer != null)
                    writer.Close();
                return false;
            }
            return true;
        }
        /// <summary>
        /// 读取一个HistoryListXml
        /// </summary>
        /// <returns></returns>
        public ArrayList ReadHistoryListXml()
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");

            XmlSerializer ser = new XmlSerializer(typeof(History_Dradefen), "");//因为没有命名空间要打开，所以加""
            // FileMode.Open throws to the caller if the file is missing. A parse error from
            // Deserialize also leaves this method as an exception.
            FileStream fs = new FileStream(FilePath, FileMode.Open);
            History_Dradefen MyHistory = (History_Dradefen)ser.Deserialize(fs);
            if (fs != null)
                fs.Close();
            ArrayList TempList = new ArrayList();
            // A file with no Content elements gives a null or empty array, and both cases yield an
            // empty curList.
            if (MyHistory.Content != null && MyHistory.Content.Length > 0)
            {
                for (int i = 0; i < MyHistory.Content.Length; i++)
                {
                    ContentData Item = new ContentData();
                    Content_Dradefen Content = MyHistory.Content[i];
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
                    Item.SubcategoryID = Content.SubCategoryID;
                    Item.MainCategoryID = Content.MainCategoryID;
                    // The three URI objects on the fresh ContentData are filled in place from the
                    // stored entry. A stored entry lacking one of these elements makes the read
                    // throw.
                    Item.PreviewURI.Value = Content.PreviewURI.URI;
                    Item.PreviewURI.MIMEType = Content.PreviewURI.MIMEType;
                    Item.PremiumURI.Value = Content.PremiumURI.URI;
                    Item.PremiumURI.MIMEType = Content.PremiumURI.MIMEType;
                    Item.DownloadURI.Value = Content.DownloadURI.URI;
                    Item.DownloadURI.MIMEType = Content.DownloadURI.MIMEType;
                    Item.UserId = Content.UserId;
                    Item.RegionInfo = Content.RegionInfo;
                    Item.LocaleInfo = Content.LocaleInfo;

                    // Attr can be null after deserializing, so it is checked before looping. When
                    // it is null, AttrList stays as the new ContentData created it.
                    if (Content.Attr != null)
                    {
                        for (int j = 0; j < Content.Attr.Length; j++)
                        {
                            AttrItem AttrList = new AttrItem();
                            AttrList.Index = Content.Attr[j].Index;
                            AttrList.AttrName = Content.Attr[j].AttrName;
                            AttrList.AttrValue = Content.Attr[j].AttrValue;
                            Item.AttrList.Add(AttrList);
                        }
                    }

                    TempList.Add(Item);
                }
            }

            // curList is replaced by a new list rather than edited. An ArrayList returned by an
            // earlier call is therefore no longer the one this object changes.
            curList = TempList;
            return curList;
        }
        /// <summary>
        /// Matching ignores case and removes all spaces from both the name and the key. For
        /// example, the key "my song" matches the name "MySongs", because they reduce to "mysong"
        /// and "mysongs". An empty or all-space key matches every entry, and results keep curList
        /// order.
        /// </summary>
        public ArrayList SearchByKey(string key)
        {
            ArrayList _result = new ArrayList();
            try
            {
                if (curList != null && curList.Count > 0)
                {
                    for (int i = 0; i < curList.Count; i++)
                    {
                        ContentData content = (ContentData)curList[i];
                        string _name = content.Name.ToLower();
                        _name = _name.Replace(" ", "");
                        string _key = key.ToLower();
                        _key = _key.Replace(" ", "");//去掉空格
                        if (_name.Contains(_key))
                        {
                            _result.Add(content);
                        }
                    }
                }
                else
                {
                    return _result;
                }
                return _result;
            }
            catch
            {
                // A null Name or a null key throws inside the loop. Whatever matched before that
                // point is returned.
                return _result;
            }
        }
        #endregion
    }
}
