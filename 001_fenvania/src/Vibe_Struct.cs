/*
 * Plain data structs that group URL strings, ids and ArrayList payloads; as value types, assigning
 * one copies its fields, but any ArrayList inside stays shared.
 */
using System.Collections;

namespace fenvania
{
    public struct sp_contents
    {
        public string getsubcate_url; //取子類別的網址
        public string getcontent_url; //取列表的網址
        public string getdetail_url; //看詳細介紹的網址

        public string maincategory; //特殊首頁的情況主類別讀的判斷來源
        public string spid; //特殊首頁的情況主類別讀的判斷來源
        public string subcategoryid; //點擊子類別
        public string subcategoryname;

        /// <summary>
        /// Null until assigned; every copy of this struct refers to the same list.
        /// </summary>
        public ArrayList content;
    }
    public struct sp_AdBannerItem
    {
        public string strBannerid;
        public string strAdurl;
        public string strtargeturl;
    }

    public struct playlist_info
    {
        public string name;
        public string id;
    }
    public struct ply_id
    {
        public string id;
        /// <summary>
        /// Shared by reference across struct copies, as with content above.
        /// </summary>
        public ArrayList list; //info
    }
    public struct save_gif
    {
        public string filename;
        public bool b_save;
    }
}
