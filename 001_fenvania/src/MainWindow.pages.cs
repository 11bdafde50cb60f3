/*
 * Maps a page identifier string to one of the window's FlipPage fields, so other code can reach a
 * page by name. The switch matches exact, case-sensitive strings. Any identifier it does not list
 * returns null, so callers must check the result before using it.
 */
using System.Windows;
using System.Windows.Controls;
using AxWMPLib;
using System.Windows.Threading;
using ZALSAZO.ComLib;
namespace fenvania
{
    public partial class MainWindow : Window
    {

        public FlipPage GetFlipPageByID(string strID)
        {
            // The default label comes first but only applies when no case matches. Some
            // identifiers differ from their field names: "feature" returns m_feature1, while
            // "featured" returns m_feature.
            switch (strID)
            {
                default:
                    return null;
                case "privilege":
                    return m_privilege;
                case "top":
                    return m_top;
                case "last":
                    return m_last;
                
                case "vibechart":
                    return m_vibechart;
                case "newcontent":
                    return m_newcontent;
                case "leader":
                    return m_leader;

                case "feature":
                    return m_feature1;
                case "featured":
                    return m_feature;

                case "search":
                    return m_search;
                case "kid":
                    return m_kid;
                case "learn":
                    return m_learn;
                case "book":
                    return m_book;
                case "audiobook":
                    return m_audiobook;
                case "comic":
                    return m_comic;
                case "magazine":
                    return m_magazine;
                case "music":
                    return m_music;
                case "game":
                    return m_game;
                case "tv":
                    return m_tv;
                case "video":
                    return m_video;
                case "news":
                    return m_news;
                case "radio":
                    return m_radio;

                case "privatefile":
                    return m_privatefile;

                case "setting":
                    return m_setting;
                case "myfavorite":
                    return m_myfavorite;
                case "playhistory":
                    return m_playhistory;
                case "mycollection":
                    return m_mycollection;

                // "module1" returns m_module, not a field named with a 1, and "module2" returns
                // m_module2.
                case "module1":
                    return m_module;
                case "module2":
                    return m_module2;
            }
        }
    }
}
