/*
 * Saves a list of file path strings to an XML file and loads it back. ChapterMarks is the shape
 * that gets serialized, and LocalChapterMarksXml holds the file path and curList. The constructor
 * writes an empty document when the file is missing, so a later read finds a file.
 * CreateChapterMarksXml overwrites the file from a given list, and ReadChapterMarksXml replaces
 * curList with what the file holds.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml.Serialization;

namespace fenvania
{
    [XmlRoot("ChapterMarks")]
    public class ChapterMarks
    {
        /// <summary>
        /// Each array entry becomes its own FilePath element under the root; a null or empty array
        /// gives no such elements.
        /// </summary>
        [XmlElement("FilePath")]
        public string[] FilePath;

        public ChapterMarks()
        {

        }

    }

    public class LocalChapterMarksXml
    {
        public ArrayList curList;
        string FilePath;
        public LocalChapterMarksXml(string filepath)
        {
            FilePath = filepath;
            curList = new ArrayList();
            // Writes an empty root so the file exists; the result is ignored.
            if (!File.Exists(FilePath))
            {
                CreateChapterMarksXml(curList);
            }
        }

        public bool CreateChapterMarksXml(ArrayList filepathlist)
        {
            if (filepathlist == null)
                return false;
            try
            {
                XmlSerializerNamespaces namecodespace = new XmlSerializerNamespaces();
                // An empty prefix and namespace keep the xsi and xsd declarations off the root
                // element.
                namecodespace.Add("", "");
                XmlSerializer ChapterMarksxml = new XmlSerializer(typeof(ChapterMarks), "");
                TextWriter ChapterMarkstext = new StreamWriter(FilePath);
                ChapterMarks currentDowndlist = new ChapterMarks();
                // A non-null element that is not a string throws on the cast below, so the method
                // returns false.
                string[] s = new string[filepathlist.Count];
                for (int i = 0; i < filepathlist.Count; i++)
                {
                    s[i] = (string)filepathlist[i];
                }
                currentDowndlist.FilePath = s;
                ChapterMarksxml.Serialize(ChapterMarkstext, currentDowndlist, namecodespace);
                ChapterMarkstext.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }


        public ArrayList ReadChapterMarksXml()
        {
            XmlSerializerNamespaces namecodespace = new XmlSerializerNamespaces();
            namecodespace.Add("", "");
            XmlSerializer ChapterMarksxml = new XmlSerializer(typeof(ChapterMarks), "");
            FileStream fileStream = new FileStream(FilePath, FileMode.Open);
            ChapterMarks currentDowndlist = (ChapterMarks)ChapterMarksxml.Deserialize(fileStream);
            if (fileStream != null)
                fileStream.Close();
            ArrayList tmpArraylist = new ArrayList();
            if (currentDowndlist.FilePath != null && currentDowndlist.FilePath.Length > 0)
            {
                for (int i = 0; i < currentDowndlist.FilePath.Length; i++)
                {
                    // Doubled backslashes collapse, so C:\\a\\b reads back as C:\a\b.
                    string newstr = currentDowndlist.FilePath[i].Replace(@"\\", @"\");
                    tmpArraylist.Add(newstr);
                }
            }
            curList = tmpArraylist;
            return curList;
        }
    }

}
