/*
 * Concrete factory that turns a type name into the matching first page object for
 * AbstractFirstPageManager.initFirstPage.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace fenvania
{
    /// <summary>
    /// Class id: firstpagemanager.cs
    /// Class description: first page manager         
    /// </summary>
    public class FirstPageManager : AbstractFirstPageManager
    {
        public FirstPageManager(MainWindow mainwindow)
        {
            main_win = mainwindow;
        }

        /// <summary>
        /// Names match exactly and case-sensitively: "paid" gives a PaidFirstPage but "Paid"
        /// returns null, and a null type throws NullReferenceException at the first Equals.
        /// </summary>
        protected override FirstPage createFirstPage(String type)
        {
            if (type.Equals("featured"))
                return new FeaturedFirstPage();
            if (type.Equals("all"))
                return new AllFirstPage();
            if (type.Equals("paid"))
                return new PaidFirstPage();
            if (type.Equals("favorite"))
                return new FavoriteFirstPage();
            if (type.Equals("playlist"))
                return new PlaylistFirstPage();
            return null;
        }
    }
}
