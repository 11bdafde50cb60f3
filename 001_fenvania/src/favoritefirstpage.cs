namespace fenvania
{
    /// <summary>
    /// Class id: favoritefirstpage.cs
    /// Class description: favoritefirstpage first page        
    /// </summary>    
    public class FavoriteFirstPage : FirstPage
    {
        public FavoriteFirstPage()
        {
            type = "favorite";
        }

        /// <summary>
        /// Favorites pass a plain string tag rather than a ContentType value.
        /// </summary>
        protected override void GenerateData()
        {

            //Get Favorite 
            FirstPageUI.Create_First_Page(main_win.favorite_list, "favorite");
        }
    }     
}
