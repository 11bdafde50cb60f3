using System.Collections.Generic;

namespace fenvania
{
    /// <summary>
    /// Class id: playlistfirstpage.cs
    /// Class description: playlistfirstpage first page        
    /// </summary>        
    public class PlaylistFirstPage : FirstPage
    {
        public PlaylistFirstPage()
        {
            type = "playlist";
        }

        /// <summary>
        /// Playlists come from the main window's own list, tagged with a plain string.
        /// </summary>
        protected override void GenerateData()
        {
            //Get Playlist List
            FirstPageUI.Create_First_Page(main_win.playlist_list, "playlist");
        }
    }
}
