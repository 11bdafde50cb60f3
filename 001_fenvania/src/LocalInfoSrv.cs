/*
 * Keeps local settings as XML files through XmlSerializer: one user's skin setting, the login
 * fields, a region-to-locale table, and each user's favorites per region. Every class builds its
 * file path from CommonStringPath.commonpath, except the login class, which uses a bare file name.
 * Each constructor writes a default file when none exists, so later reads find one. Favorites live
 * in memory as an ArrayList of categories holding ContentData items and are converted to and from
 * the serializable _Dradefen types on each write and read. AddItem and DeleteItem reload the file,
 * change the list, then rewrite the whole file; ClearAll rewrites it without reloading.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections;
using System.IO;

namespace fenvania
{
    /// <summary>
    /// Wraps one user's userinfo.xml; constructing an instance creates the user's folder and a
    /// default file when the file is absent.
    /// </summary>
    public class LocalUserInfoXml
    {
        private string m_strUserId;
        private string FilePath;
        /// <summary>
        /// True only when userinfo.xml already existed when the constructor ran; false means it was
        /// missing and a default write was attempted, whose result is not checked.
        /// </summary>
        public bool b_hasuser;
        /// <summary>
        /// Seed record for a new file; the skin folder set in the constructor is its only value
        /// that gets saved.
        /// </summary>
        private UserInfo temp = new UserInfo();
        public LocalUserInfoXml(string strUserId)
        {
            m_strUserId = strUserId;
            FilePath = CommonStringPath.commonpath + m_strUserId + "//userinfo.xml";
            temp.SkinUrl = "skin\\default\\";

            // The folder has to exist before CreateUserInfoXml runs, because StreamWriter does not
            // create missing directories; without it the write throws and returns false.
            if (!File.Exists(FilePath))
            {
                if (!Directory.Exists(CommonStringPath.commonpath + m_strUserId))
                {
                    Directory.CreateDirectory(CommonStringPath.commonpath + m_strUserId);
                }
                CreateUserInfoXml(temp);
                b_hasuser = false;
            }
            else
            {
                b_hasuser = true;
            }
        }
        /// <summary>
        /// Only SkinUrl is copied into the fresh UserInfo that is serialized, so any other value
        /// set on the argument is not saved. Returns false for a null argument or any exception
        /// while writing, and the whole file is overwritten on success.
        /// </summary>
        public bool CreateUserInfoXml(UserInfo temp)
        {
            if (temp == null)
            {
                return false;
            }
            try
            {
                XmlSerializer xml = new XmlSerializer(typeof(UserInfo));
                TextWriter writer = new StreamWriter(FilePath);
              
                UserInfo userinfo = new UserInfo();
                userinfo.SkinUrl = temp.SkinUrl;
                xml.Serialize(writer, userinfo);
                writer.Close();
            }
            catch
            {
                return false;
            }       
            return true;
        }
        /// <summary>
        /// FileMode.Open throws when the file is absent, and nothing here catches that or a
        /// deserialization error, so both reach the caller.
        /// </summary>
        public UserInfo ReadUserInfoXml()
        {
            // The empty string is passed as the default XML namespace, matching the other readers
            // in this file.
            XmlSerializer xml = new XmlSerializer(typeof(UserInfo),"");
            FileStream fs = new FileStream(FilePath, FileMode.Open);
            UserInfo getUserInfo = (UserInfo)xml.Deserialize(fs);

            if (fs != null)
                fs.Close();

            return getUserInfo;
        }
    }

    /// <summary>
    /// Stores the login fields in logininfo.xml, resolved against the process's current directory
    /// rather than commonpath, so where it lands depends on where the program is started.
    /// </summary>
    public class LocalLogionXml
    {
        LoginInfo_Dradefen temp = new LoginInfo_Dradefen();
        public LocalLogionXml()
        {
            temp.Method = "0";
            temp.Id     = "";
            temp.Pwd    = "";
            // A default record with Method "0" and blank Id and Pwd is written only when no file
            // exists; an existing file is left untouched.
            if (!File.Exists("logininfo.xml"))
            {
                CreateLoginInfoXml(temp);
            }
        }
        /// <summary>
        /// Copies Method, Id and Pwd into a new record and serializes it over the whole file;
        /// returns false for null or on any exception.
        /// </summary>
        public bool CreateLoginInfoXml(LoginInfo_Dradefen temp)
        {
            if (temp == null)
            {
                return false;
            }
            try
            {
                XmlSerializer xml = new XmlSerializer(typeof(LoginInfo_Dradefen));
                TextWriter writer = new StreamWriter("logininfo.xml");
                LoginInfo_Dradefen userinfo = new LoginInfo_Dradefen();
                userinfo.Method = temp.Method;
                userinfo.Id = temp.Id;
                userinfo.Pwd = temp.Pwd;
                xml.Serialize(writer, userinfo);
                writer.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Like the user reader, this throws when logininfo.xml is missing or malformed.
        /// </summary>
        public LoginInfo_Dradefen ReadLoginInfoXml()
        {
            XmlSerializer xml = new XmlSerializer(typeof(LoginInfo_Dradefen), "");
            FileStream fs = new FileStream("logininfo.xml", FileMode.Open);
            LoginInfo_Dradefen getUserInfo = (LoginInfo_Dradefen)xml.Deserialize(fs);

            if (fs != null)
                fs.Close();

            return getUserInfo;
        }
    }

    /// <summary>
    /// Manages regioninfo.xml, a region-code-to-locale table under commonpath, and reads a separate
    /// regioninfo_res.xml list of regions.
    /// </summary>
    public class LocalRegionInfoXml
    {
        RegionToLocal_Dradefen temp = new RegionToLocal_Dradefen();
        public LocalRegionInfoXml()
        {
            // The array holds exactly nine slots, one per pair filled below; adding a tenth pair
            // needs a larger array, or the assignment throws IndexOutOfRangeException.
            RegionToLocalItem[] item = new RegionToLocalItem[9];
            RegionToLocalItem regionlocalItem = new RegionToLocalItem();
            regionlocalItem.region = "CN";
            regionlocalItem.local = "zh_CN";
            item[0] = regionlocalItem;
            regionlocalItem = new RegionToLocalItem();
            regionlocalItem.region = "DE";
            regionlocalItem.local = "de_DE";
            item[1] = regionlocalItem;
            regionlocalItem = new RegionToLocalItem();
            regionlocalItem.region = "ES";
            regionlocalItem.local = "es_ES";
            item[2] = regionlocalItem;
            regionlocalItem = new RegionToLocalItem();
            regionlocalItem.region = "FR";
            regionlocalItem.local = "fr_FR";
            item[3] = regionlocalItem;
            regionlocalItem = new RegionToLocalItem();
            regionlocalItem.region = "IT";
            regionlocalItem.local = "it_IT";
            item[4] = regionlocalItem;
            regionlocalItem = new RegionToLocalItem();
            regionlocalItem.region = "JP";
            regionlocalItem.local = "ja_JP";
            item[5] = regionlocalItem;
            regionlocalItem = new RegionToLocalItem();
            regionlocalItem.region = "KR";
            regionlocalItem.local = "ko_KR";
            item[6] = regionlocalItem;
            regionlocalItem = new RegionToLocalItem();
            regionlocalItem.region = "TW";
            regionlocalItem.local = "zh_TW";
            item[7] = regionlocalItem;
            regionlocalItem = new RegionToLocalItem();
            regionlocalItem.region = "US";
            regionlocalItem.local = "en_US";
            item[8] = regionlocalItem;
            temp.Item = item;
            // The table is written only when the file is absent, so changing the pairs above has
            // no effect on a regioninfo.xml that already exists.
            if (!File.Exists(CommonStringPath.commonpath + "regioninfo.xml"))
            {
                CreateReginInfoXml(temp);
            }
        }
        /// <summary>
        /// Serializes a RegionToLocal_Dradefen built from the argument through its constructor;
        /// returns false for null or on any exception.
        /// </summary>
        public bool CreateReginInfoXml(RegionToLocal_Dradefen temp)
        {
            if (temp == null)
            {
                return false;
            }
            try
            {
                XmlSerializer xml = new XmlSerializer(typeof(RegionToLocal_Dradefen));
                TextWriter writer = new StreamWriter(CommonStringPath.commonpath + "regioninfo.xml");
                RegionToLocal_Dradefen Regioninfo = new RegionToLocal_Dradefen(temp);
                xml.Serialize(writer, Regioninfo);
                writer.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Throws when regioninfo.xml is missing or cannot be deserialized.
        /// </summary>
        public RegionToLocal_Dradefen ReadRegionInfoXml()
        {           
            XmlSerializer xml = new XmlSerializer(typeof(RegionToLocal_Dradefen), "");
            FileStream fs = new FileStream(CommonStringPath.commonpath + "regioninfo.xml", FileMode.Open);
            RegionToLocal_Dradefen Allinfo = (RegionToLocal_Dradefen)xml.Deserialize(fs);
            if (fs != null)
                fs.Close();
            return Allinfo;
        }
        /// <summary>
        /// Reads regioninfo_res.xml, which nothing in this class writes, into a list of
        /// RegionXmlItem objects carrying locale, code and name. Any failure returns the list as it
        /// stands: empty if the file is missing or unreadable, or holding the items added before an
        /// error part way through the loop.
        /// </summary>
        public ArrayList ReadRegionFromXml()
        {
            XmlSerializer xml = new XmlSerializer(typeof(RegionXml), "");
            ArrayList reginlist = new ArrayList();
            try
            {
                FileStream fs = new FileStream(CommonStringPath.commonpath + "regioninfo_res.xml", FileMode.Open);
                RegionXml Allinfo = (RegionXml)xml.Deserialize(fs);
                if (fs != null)
                    fs.Close();
                // A file with no region entries gives an empty list rather than null.
                if (Allinfo.region != null && Allinfo.region.Length != 0)
                {
                    for (int i = 0; i < Allinfo.region.Length; i++)
                    {
                        RegionXmlItem items = new RegionXmlItem();

                        items.locale = Allinfo.region[i].locale;
                        items.code = Allinfo.region[i].code;
                        items.name = Allinfo.region[i].name;
                        reginlist.Add(items);

                    }
                }
                return reginlist;
            }
            catch
            {
                return reginlist;
            }
        }
    }

    public class LocalFavoriteListXml
    {
        /// <summary>
        /// In-memory copy of the favorites: each entry is a FavlistItem_Dradefen whose ContentList
        /// holds ContentData items. SearchByKey and AllCount read it without reloading, so they see
        /// the state from the last read or write.
        /// </summary>
        private ArrayList curList;
        private string m_strUserId;
        private string RelativePath;
        public string FilePath;
        public LocalFavoriteListXml(string strUserId, string strRegionInfo)
        {
            m_strUserId = strUserId;
            RelativePath = CommonStringPath.commonpath + m_strUserId + "\\" + strRegionInfo;
            FilePath = CommonStringPath.commonpath + m_strUserId + "\\" + strRegionInfo + "\\favorite.xml";
            curList = new ArrayList();
            if (!Directory.Exists(RelativePath))
            {
                Directory.CreateDirectory(RelativePath);
            }
            // The empty file is written before the read below so that curList starts in step with
            // the disk, with no categories.
            if (!File.Exists(FilePath))
            {
                CreateFavoriteListXml(curList);
            }
            ReadFavoriteListXml();
        }

        /// <summary>
        /// Returns the updated in-memory list. The result of the final write is not checked, so the
        /// returned list shows the addition even when saving failed.
        /// </summary>
        public ArrayList AddItem(ContentData Item)
        {
            // The 200-item cap is counted on the cached list before the reload below. At 200 or
            // more items, nothing is added or written, and the current list is returned unchanged.
            if (AllCount() >= 200)
            {
                return curList;
            }
            // Reloading applies the change to what is on disk rather than to the cached copy.
            ReadFavoriteListXml();
            bool findflag = false;
            if (curList != null)
            {
                for (int i = 0; i < curList.Count; i++)
                {
                    FavlistItem_Dradefen fav = (FavlistItem_Dradefen)curList[i];
                    // Category names match case-insensitively against either the item's category
                    // name or its category ID. For example, an item with name "Games" and ID "g01"
                    // joins an existing category "GAMES" or "G01".
                    if (fav.Name.ToLower() == Item.MainCategoryName.ToLower() || fav.Name.ToLower() == Item.MainCategoryID.ToLower())
                    {
                        // There is no break, so the item goes into every matching category.
                        // Nothing checks whether the same item is already present, so adding it
                        // twice stores two copies.
                        fav.ContentList.Add(Item);
                        curList[i] = fav;
                        findflag = true;
                    }
                }
                if (!findflag)
                {
                    // With no match, a new category is created and named by the item's category
                    // ID, not its name.
                    FavlistItem_Dradefen newFav = new FavlistItem_Dradefen();
                    newFav.Name = Item.MainCategoryID;
                    newFav.ContentList.Add(Item);
                    curList.Add(newFav);
                }
            }
            CreateFavoriteListXml(curList);
            return curList;
        }

        public void ClearAll()
        {
            // Every category of this user's region is dropped and the file rewritten empty.
            curList = new ArrayList();
            CreateFavoriteListXml(curList);
        }

        /// <summary>
        /// Reloads, matches categories the same way AddItem does, removes the item, rewrites the
        /// file and returns the updated list.
        /// </summary>
        public ArrayList DeleteItem(ContentData Item)
        {
            ReadFavoriteListXml();
            if (curList != null)
            {
                for (int i = 0; i < curList.Count; ++i)
                {
                    FavlistItem_Dradefen fav = (FavlistItem_Dradefen)curList[i];
                    if (fav.Name.ToLower() == Item.MainCategoryName.ToLower() || fav.Name.ToLower() == Item.MainCategoryID.ToLower())
                    {
                        for (int j = 0; j < fav.ContentList.Count; ++j)
                        {
                            // Item names are compared exactly and case-sensitively, unlike the
                            // category match; only the first equal name in a category is removed.
                            if (((ContentData)fav.ContentList[j]).Name == Item.Name)
                            {
                                fav.ContentList.RemoveAt(j);
                                // A category left with no items is dropped, so the file never
                                // stores empty categories.
                                if (fav.ContentList.Count == 0)
                                {
                                    curList.RemoveAt(i);
                                    // These breaks leave only the inner loop over items; the outer
                                    // loop over categories continues.
                                    break;
                                }
                                else
                                {
                                    curList[i] = fav;
                                    break;
                                }

                            }

                        }                       

                    }
                }
            }
            CreateFavoriteListXml(curList);
            return curList;
        }
        /// <summary>
        /// Converts the ArrayList of categories into the MyFavorite_Dradefen tree and saves it.
        /// Returns true only after the temporary file has taken the place of favorite.xml, and
        /// false for a null list or any exception.
        /// </summary>
        public bool CreateFavoriteListXml(ArrayList FavoriteList)
        {
            if (FavoriteList == null)
            {
                return false;
            }
            TextWriter writer = null;
            try
            {
                // Registering an empty prefix and namespace keeps the serializer from adding its
                // default xmlns declarations to the root element.
                XmlSerializerNamespaces xsn = new XmlSerializerNamespaces();
                xsn.Add("", "");
                XmlSerializer xml = new XmlSerializer(typeof(MyFavorite_Dradefen), "");
                // Written to a side file first, so the saved file stays whole until the new one is
                // complete.
                writer = new StreamWriter(FilePath + ".tmp");
                MyFavorite_Dradefen Allcurrentlist = new MyFavorite_Dradefen();
                // Each array is sized to its source count, and every slot is filled in order, so
                // no null entries reach the serializer.
                MainCategory_Dradefen[] categoryList = new MainCategory_Dradefen[FavoriteList.Count];
                for (int i = 0; i < FavoriteList.Count; i++)
                {
                    MainCategory_Dradefen allcurrentlist = new MainCategory_Dradefen();
                    allcurrentlist.Name = ((FavlistItem_Dradefen)FavoriteList[i]).Name;
                    Content_Dradefen[] contentlist = new Content_Dradefen[((FavlistItem_Dradefen)FavoriteList[i]).ContentList.Count];
                    for (int j = 0; j < ((FavlistItem_Dradefen)FavoriteList[i]).ContentList.Count; j++)
                    {
                        Content_Dradefen getcontent = new Content_Dradefen();
                        TypeUrl_Dradefen typeurl = new TypeUrl_Dradefen();
                        typeurl.URI = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).PremiumURI.Value;
                        typeurl.MIMEType = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).PremiumURI.MIMEType;
                        getcontent.PremiumURI = typeurl;
                        // A fresh TypeUrl_Dradefen is made for each of the three URIs; reusing one
                        // object would leave all three pointing at the download values.
                        typeurl = new TypeUrl_Dradefen();
                        typeurl.URI = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).PreviewURI.Value;
                        typeurl.MIMEType = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).PreviewURI.MIMEType;
                        getcontent.PreviewURI = typeurl;
                        typeurl = new TypeUrl_Dradefen();
                        typeurl.URI = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).DownloadURI.Value;
                        typeurl.MIMEType = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).DownloadURI.MIMEType;
                        getcontent.DownloadURI = typeurl;
                        // Attributes are copied by name and value into an array of the same length
                        // as AttrList.
                        Attr_Dradefen[] attrlist = new Attr_Dradefen[((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).AttrList.Count];                   
                        for (int k = 0; k < ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).AttrList.Count; k++)
                        {
                            Attr_Dradefen attrItem = new Attr_Dradefen();
                            attrItem.AttrName = ((AttrItem)((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).AttrList[k]).AttrName;
                            attrItem.AttrValue = ((AttrItem)((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).AttrList[k]).AttrValue;
                            attrlist[k] = attrItem;                        
                        }
                        getcontent.Attr = attrlist;
                        getcontent.CoverPicURI1 = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).CoverPicURI1;
                        getcontent.CoverPicURI2 = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).CoverPicURI2;
                        getcontent.IsFree = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).IsFree;
                        getcontent.Name = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).Name;
                        getcontent.osset = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).osset;
                        getcontent.Paid = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).Paid;
                        getcontent.PlayerType = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).PlayerType;
                        getcontent.SPContentID = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).SPContentID;
                        getcontent.ContentID = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).ContentID;
                        getcontent.SPID = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).SPID;
                        getcontent.ContentType = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).ContentType;
                        getcontent.Tag1 = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).Tag1;
                        getcontent.Tag2 = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).Tag2;
                        getcontent.UserId = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).UserId;
                        getcontent.LocaleInfo = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).LocaleInfo;
                        getcontent.RegionInfo = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).RegionInfo;
                        getcontent.MainCategoryName = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).MainCategoryName;
                        getcontent.MainCategoryID = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).MainCategoryID;
                        // The ContentData spelling SubcategoryName/SubcategoryID maps to
                        // SubCategoryName/SubCategoryID on the serialized type; the reader maps
                        // them back.
                        getcontent.SubCategoryName = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).SubcategoryName;
                        getcontent.SubCategoryID = ((ContentData)((FavlistItem_Dradefen)FavoriteList[i]).ContentList[j]).SubcategoryID;
                        contentlist[j] = getcontent;
                    }
                    allcurrentlist.Content = contentlist;
                    categoryList[i] = allcurrentlist;
                }
                Allcurrentlist.MainCategory = categoryList;
                xml.Serialize(writer, Allcurrentlist, xsn);
                // The writer is closed before the swap so its handle on the .tmp file is released,
                // and it is nulled so the catch block does not close it a second time.
                writer.Close();
                writer = null;
                // File.Replace needs an existing destination, so the first save uses File.Move
                // instead. The null backup argument means no backup copy of the old file is kept.
                if (File.Exists(FilePath))
                    File.Replace(FilePath + ".tmp", FilePath, null);
                else
                    File.Move(FilePath + ".tmp", FilePath);
            }
            catch
            {
                // On failure the writer is closed if it is still open; a leftover .tmp file is
                // overwritten by the next save, because StreamWriter truncates it.
                if (writer != null)
                    writer.Close();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Rebuilds curList from favorite.xml and returns it. On any failure curList becomes
        /// whatever categories were fully rebuilt before the error, or an empty list if the file
        /// could not be opened or parsed.
        /// </summary>
        public ArrayList ReadFavoriteListXml()
        {
            XmlSerializer xml = new XmlSerializer(typeof(MyFavorite_Dradefen), "");
            ArrayList newlist = new ArrayList();
            try
            {
                FileStream fs = new FileStream(FilePath, FileMode.Open);
                MyFavorite_Dradefen Allcurrentlist = (MyFavorite_Dradefen)xml.Deserialize(fs);
                if (fs != null)
                    fs.Close();
                // A file with no MainCategory entries gives an empty list.
                if (Allcurrentlist.MainCategory != null && Allcurrentlist.MainCategory.Length != 0)
                {
                    for (int i = 0; i < Allcurrentlist.MainCategory.Length; i++)
                    {
                        FavlistItem_Dradefen Item = new FavlistItem_Dradefen();
                        Item.Name = Allcurrentlist.MainCategory[i].Name;
                        // A category stored without contents is still added, with an empty
                        // ContentList.
                        if (Allcurrentlist.MainCategory[i].Content != null)
                        {
                            for (int j = 0; j < Allcurrentlist.MainCategory[i].Content.Length; j++)
                            {
                                ContentData ContentItem = new ContentData();
                                Content_Dradefen curitem = Allcurrentlist.MainCategory[i].Content[j];
                                ContentItem.CoverPicURI1 = curitem.CoverPicURI1;
                                ContentItem.CoverPicURI2 = curitem.CoverPicURI2;
                                ContentItem.Name = curitem.Name;
                                ContentItem.SPID = curitem.SPID;
                                ContentItem.ContentType = curitem.ContentType;
                                ContentItem.SPContentID = curitem.SPContentID;
                                ContentItem.ContentID = curitem.ContentID;
                                ContentItem.PlayerType = curitem.PlayerType;
                                ContentItem.IsFree = curitem.IsFree;
                                ContentItem.Paid = curitem.Paid;
                                ContentItem.Tag1 = curitem.Tag1;
                                ContentItem.Tag2 = curitem.Tag2;
                                ContentItem.osset = curitem.osset;
                                ContentItem.MainCategoryName = curitem.MainCategoryName;
                                ContentItem.MainCategoryID = curitem.MainCategoryID;
                                ContentItem.SubcategoryName = curitem.SubCategoryName;
                                ContentItem.SubcategoryID = curitem.SubCategoryID;
                                // The URI holders that already exist on the new ContentData are
                                // filled in place; a content entry missing one of the URI elements
                                // throws here and falls into the catch.
                                ContentItem.PreviewURI.Value = curitem.PreviewURI.URI;
                                ContentItem.PreviewURI.MIMEType = curitem.PreviewURI.MIMEType;
                                ContentItem.PremiumURI.Value = curitem.PremiumURI.URI;
                                ContentItem.PremiumURI.MIMEType = curitem.PremiumURI.MIMEType;
                                ContentItem.DownloadURI.Value = curitem.DownloadURI.URI;
                                ContentItem.DownloadURI.MIMEType = curitem.DownloadURI.MIMEType;
                                ContentItem.UserId = curitem.UserId;
                                ContentItem.RegionInfo = curitem.RegionInfo;
                                ContentItem.LocaleInfo = curitem.LocaleInfo;
                                if (curitem.Attr != null)
                                {
                                    for (int k = 0; k < curitem.Attr.Length; k++)
                                    {
                                        AttrItem attritem = new AttrItem();
                                        attritem.Index = curitem.Attr[k].Index;
                                        attritem.AttrName = curitem.Attr[k].AttrName;
                                        attritem.AttrValue = curitem.Attr[k].AttrValue;
                                        ContentItem.AttrList.Add(attritem);
                                    }
                                }
                                Item.ContentList.Add(ContentItem);
                            }
                        }
                        // A category is added only after all of its items are converted, so an
                        // error inside it leaves that category out entirely.
                        newlist.Add(Item);
                    }
                }
                curList = newlist;
                return curList;
            }
            catch
            {
                curList = newlist;
                return curList;
            }
        }

        /// <summary>
        /// Matches item names without regard to case or spaces. For example, the key "race 2"
        /// becomes "race2", which is contained in "superrace2", the stripped form of "Super Race
        /// 2". A key that is empty after stripping matches every item.
        /// </summary>
        public ArrayList SearchByKey(string key)
        {
            ArrayList flist = new ArrayList();
            try
            {
                // A null cache returns null, while an empty cache returns an empty list, so
                // callers have to handle both.
                if (curList != null)
                {
                    if (curList.Count != 0)
                    {
                        for (int i = 0; i < curList.Count; i++)
                        {
                            FavlistItem_Dradefen item = (FavlistItem_Dradefen)curList[i];
                            for (int j = 0; j < item.ContentList.Count; j++)
                            {

                                ContentData Concur = (ContentData)item.ContentList[j];
                                // A null item name or null key throws here, and the catch returns
                                // null.
                                string tempSource = Concur.Name.ToLower();
                                tempSource = tempSource.Replace(" ", "");
                                string tempKey = key.ToLower();
                                tempKey = tempKey.Replace(" ", "");
                                bool ifflag = tempSource.Contains(tempKey);
                                if (ifflag == true)
                                {

                                    flist.Add(Concur);
                                }
                            }
                        }
                    }
                    else
                    {
                        return flist;
                    }
                }
                else
                {
                    return null;
                }
                return flist;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Sums the item counts of all cached categories; returns 0 for a null or empty list, or
        /// when an entry cannot be read as a FavlistItem_Dradefen.
        /// </summary>
        private int AllCount()
        {
            int count = 0;
            try
            {
                if (curList != null)
                {
                    if (curList.Count != 0)
                    {
                        for (int i = 0; i < curList.Count; i++)
                        {
                            FavlistItem_Dradefen item = (FavlistItem_Dradefen)curList[i];
                            count += item.ContentList.Count;
                        }
                    }
                    else
                    {
                        return count;
                    }
                }
                else
                {
                    return count;
                }
                return count;
            }
            catch
            {
                return count;
            }
        }
      
    }
}
