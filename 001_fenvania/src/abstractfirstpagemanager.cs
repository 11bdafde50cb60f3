/*
 * Base factory for first pages: initFirstPage gets a page from the subclass's createFirstPage and
 * then calls its Init with main_win, so main_win must be set beforehand.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace fenvania
{
    /// <summary>
    /// Class id: abstractfirstpagemanager.cs
    /// Class description:Generate first page panel         
    /// </summary>
    public abstract class AbstractFirstPageManager
    {
        public MainWindow main_win;

        protected abstract FirstPage createFirstPage(String type);

        public FirstPage initFirstPage(String type)
        {
            FirstPage abstractFirstPage = createFirstPage(type);
            abstractFirstPage.Init(main_win);
            return abstractFirstPage;
        }
    }
}
