/*
 * Keeps a list of file records (id, file name, URL, save folder) in an XML file whose root element
 * is CONTENTLIST, and turns its items into DWFILEINFO objects and back. createXmlFile writes an
 * empty root; the writers call it first when the file is missing. WriteWaitinglistToFile rewrites
 * the whole file from a list, and AddAnItemToContentList appends one item. ReadWaitingList reads
 * both ITEM and ITEM_<id> elements. The delete methods remove items by id, and DeleteItemFromfile
 * also deletes the file on disk. Most failures are caught and printed, so callers get an empty or
 * partial result rather than an exception.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;

namespace fenvania
{
    public class LocalXmlManager
    {
        /// <summary>
        /// Returns a list that is never null: a missing file, an unreadable file or a missing root
        /// gives an empty list, because the exception is caught and the list built so far is
        /// returned.
        /// </summary>
        public static ArrayList ReadWaitingList(string strWaitListFilepath)
        {
            ArrayList arrtmp = new ArrayList();
            try
            {
                XmlDocument doctmp = new XmlDocument();
                doctmp.XmlResolver = null;
                doctmp.Load(strWaitListFilepath);
                XmlNodeList nodelist = doctmp.SelectSingleNode("CONTENTLIST").ChildNodes;
                foreach (XmlNode node in nodelist)
                {
                    // A child that is not an element, such as an XML comment, makes this cast
                    // throw. The catch then ends the read, so the list holds only the items before
                    // it.
                    XmlElement xmlEleTmp = (XmlElement)node;
                    if ("ITEM" == xmlEleTmp.Name)
                    {
                        XmlNodeList subnodelist = node.ChildNodes;
                        // A field whose child element is absent keeps the value the new DWFILEINFO
                        // gives it.
                        DWFILEINFO waitingFileInfo = new DWFILEINFO();
                        foreach (XmlNode node2 in subnodelist)
                        {
                            XmlElement xmlEleTmp2 = (XmlElement)node2;
                            if (xmlEleTmp2.Name == "SpContentID")
                                waitingFileInfo.strId = xmlEleTmp2.InnerText;
                            if (xmlEleTmp2.Name == "FileName")
                                waitingFileInfo.strFileName = xmlEleTmp2.InnerText;
                            if (xmlEleTmp2.Name == "FileUrl")
                                waitingFileInfo.strFileUrl = xmlEleTmp2.InnerText;
                            if (xmlEleTmp2.Name == "FileSaveDir")
                                waitingFileInfo.strFileDir = xmlEleTmp2.InnerText;
                        }
                        arrtmp.Add(waitingFileInfo);
                    }
                    else if (xmlEleTmp.Name.Contains("ITEM_"))
                    {
                        XmlNodeList subnodelist = node.ChildNodes;
                        // The id comes from the element name, so "ITEM_42" gives "42". The test is
                        // Contains rather than a prefix check, and Replace removes every
                        // occurrence of the prefix.
                        string strTmp = xmlEleTmp.Name.Replace("ITEM_", "");

                        DWFILEINFO waitingFileInfo = new DWFILEINFO();
                        waitingFileInfo.strId = strTmp;

                        foreach (XmlNode node2 in subnodelist)
                        {
                            XmlElement xmlEleTmp2 = (XmlElement)node2;

                            if (xmlEleTmp2.Name == "FileName")
                                waitingFileInfo.strFileName = xmlEleTmp2.InnerText;
                            if (xmlEleTmp2.Name == "FileUrl")
                                waitingFileInfo.strFileUrl = xmlEleTmp2.InnerText;
                            if (xmlEleTmp2.Name == "FileSaveDir")
                                waitingFileInfo.strFileDir = xmlEleTmp2.InnerText;
                        }
                        arrtmp.Add(waitingFileInfo);
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return arrtmp;
        }
        public static void WriteWaitinglistToFile(string strListFilepath, ArrayList m_waitinglist)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                if (!File.Exists(strListFilepath))
                    createXmlFile(strListFilepath);
                else
                {
                    // Deleting and recreating the file leaves only an empty root, so the old items
                    // are dropped and the file holds exactly the given list, in list order.
                    File.Delete(strListFilepath);
                    createXmlFile(strListFilepath);
                }
                doc.Load(strListFilepath);
                XmlNode contentListNode = doc.SelectSingleNode("CONTENTLIST");
                // Each entry is cast to DWFILEINFO. An entry of another type throws before Save,
                // which leaves only the empty root on disk.
                foreach (DWFILEINFO dwinfoTmp in m_waitinglist)
                {
                    // The children are written in the order SpContentID, FileName, FileSaveDir,
                    // FileUrl. DeleteItemFromfile relies on the id and name coming before
                    // FileSaveDir.
                    XmlElement itemElem = doc.CreateElement("ITEM");

                    XmlElement idElem = doc.CreateElement("SpContentID");
                    idElem.InnerText = dwinfoTmp.strId;
                    itemElem.AppendChild(idElem);

                    XmlElement fileNameElem = doc.CreateElement("FileName");
                    fileNameElem.InnerText = dwinfoTmp.strFileName;
                    itemElem.AppendChild(fileNameElem);

                    XmlElement fileSaveDirElem = doc.CreateElement("FileSaveDir");
                    fileSaveDirElem.InnerText = dwinfoTmp.strFileDir;
                    itemElem.AppendChild(fileSaveDirElem);

                    XmlElement fileUrlElem = doc.CreateElement("FileUrl");
                    fileUrlElem.InnerText = dwinfoTmp.strFileUrl;
                    itemElem.AppendChild(fileUrlElem);
                    contentListNode.AppendChild(itemElem);
                }
                doc.Save(strListFilepath);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
        }
        /// <summary>
        /// createXmlFile is called outside the try, so a failure to create a missing file reaches
        /// the caller. Failures after that are ignored silently.
        /// </summary>
        public static void AddAnItemToContentList(DWFILEINFO dwinfo, string strListFilepath)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            if (!File.Exists(strListFilepath))
                createXmlFile(strListFilepath);
            try
            {
                doc.Load(strListFilepath);
                XmlNode contentListNode = doc.SelectSingleNode("CONTENTLIST");
                // A null id returns before Save, so the file keeps its earlier content, or stays
                // an empty root if it was just created.
                if (dwinfo.strId == null)
                    return;

                XmlElement itemElem = doc.CreateElement("ITEM");

                XmlElement idElem = doc.CreateElement("SpContentID");
                idElem.InnerText = dwinfo.strId;
                itemElem.AppendChild(idElem);

                XmlElement fileNameElem = doc.CreateElement("FileName");
                fileNameElem.InnerText = dwinfo.strFileName;
                itemElem.AppendChild(fileNameElem);

                XmlElement fileSaveDirElem = doc.CreateElement("FileSaveDir");
                fileSaveDirElem.InnerText = dwinfo.strFileDir;
                itemElem.AppendChild(fileSaveDirElem);

                XmlElement fileUrlElem = doc.CreateElement("FileUrl");
                fileUrlElem.InnerText = dwinfo.strFileUrl;
                itemElem.AppendChild(fileUrlElem);

                contentListNode.AppendChild(itemElem);

                doc.Save(strListFilepath);
            }
            catch (Exception)
            {
            }
        }
        public static void DeleteItemFromfile(string strId, string strListFilepath)
        {
            if (!File.Exists(strListFilepath))
                return;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(strListFilepath);

                // This takes the CONTENTLIST element's children, which may include ITEM_<id>
                // elements. Those have no SpContentID child, so they never match.
                XmlNodeList nodelist = doc.SelectSingleNode("CONTENTLIST").ChildNodes;
                // Walked from the end, so taking an item out does not end the walk.
                for (int i = nodelist.Count - 1; i >= 0; i--)
                {
                    XmlNode node = nodelist[i];
                    XmlNodeList subnodelist = node.ChildNodes;
                    bool isFindID = false;
                    string strFileName = "";
                    foreach (XmlNode node2 in subnodelist)
                    {
                        // A match is recorded only when the SpContentID and FileName children
                        // appear before FileSaveDir within the same item.
                        if (node2.Name == "SpContentID" && node2.InnerText == strId)
                        {
                            isFindID = true;
                        }
                        if (node2.Name == "FileName")
                        {
                            strFileName = node2.InnerText;
                        }
                        if (node2.Name == "FileSaveDir")
                        {
                            if (isFindID)
                            {
                                // The folder and name are joined with no separator. For example,
                                // "C:\data\" and "a.bin" give "C:\data\a.bin". If File.Delete
                                // throws, the walk stops before Save and the list file is
                                // unchanged.
                                File.Delete(node2.InnerText + strFileName);
                                XmlElement xmlele = (XmlElement)node;
                                // The whole item element is taken out of the saved list.
                                xmlele.ParentNode.RemoveChild(xmlele);
                                // The break stops only this item's children. The outer walk goes
                                // on, so every item with the matching id is removed.
                                break;
                            }
                        }
                    }
                }
                doc.Save(strListFilepath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Overwrites any existing file with a UTF-8 declaration and an empty CONTENTLIST root.
        /// Errors are not caught here.
        /// </summary>
        public static void createXmlFile(string strListFilepath)
        {
            XmlDocument doc = new XmlDocument();
            XmlDeclaration nodeDoc = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.AppendChild(nodeDoc);
            XmlElement elem = doc.CreateElement("CONTENTLIST");
            doc.AppendChild(elem);
            doc.Save(strListFilepath);
        }
        public static void DeleteAnWatingItemFromfile(string strId, string strWaitListFilepath)
        {
            if (!File.Exists(strWaitListFilepath))
                return;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(strWaitListFilepath);
                XmlNodeList nodelist = doc.SelectSingleNode("CONTENTLIST").ChildNodes;
                foreach (XmlNode node in nodelist)
                {
                    XmlElement xmlEle = (XmlElement)node;
                    // The element name itself is compared, so strId has to be the full name, such
                    // as "ITEM_42".
                    if (xmlEle.Name == strId)
                        xmlEle.RemoveAll();
                }
                doc.Save(strWaitListFilepath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }
    }
}
