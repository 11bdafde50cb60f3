/*
 * Base for first pages: Init stores the main window and builds a FirstPageContainer before calling
 * the subclass's GenerateData, which uses both, so that order must be kept.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace fenvania
{
    /// <summary>
    /// Class id: firstpage.cs
    /// Class description: First page        
    /// </summary>
    public abstract class FirstPage
    {
        public String type;
        public FirstPageContainer FirstPageUI;
        public MainWindow main_win;

        protected abstract void GenerateData();

        public void Init(MainWindow mainwindow)
        {
            main_win = mainwindow;
            FirstPageUI = new FirstPageContainer(mainwindow);
            GenerateData();
        }
    }
     
}
