// The generated block of the first commit's downloadwindow.xaml.cs (its field list, InitializeComponent,
// _CreateDelegate and Connect), moved here unchanged when downloadwindow.xaml was written: it is the
// spec of that view. Left out of the build, like login.xaml.g.cs: the markup compiler writes this code
// again from downloadwindow.xaml.
namespace fenvania
{
    using ICSharpCode.SharpZipLib.Zip;
    using Microsoft.Win32;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using System.Xml;

    public class downloadwindow : UserControl, IComponentConnector
    {
        internal Canvas main_grid;
        internal Image img_title;
        internal Image img_arrow;
        internal Image img_currdownerror;
        internal TextBlock tb_download_num;
        internal TextBlock tb_download_per;
        internal Image img_clear_cur;
        internal Image img_pause_cur;
        internal Canvas download_pro;
        internal Image img_progress_cur;
        internal Image img_progress_left;
        internal Image img_progress_mid;
        internal Image img_progress_right;
        internal Canvas dwWatingListbg;
        internal Canvas dwWatingList;
        internal ThreePicButton tp_refresh;
        internal ThreePicButton tp_deleteall;
        private bool _contentLoaded;

        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (!this._contentLoaded)
            {
                this._contentLoaded = true;
                Uri resourceLocator = new Uri("/DaldaTec.0;component/download/downloadwindow.xaml", UriKind.Relative);
                Application.LoadComponent(this, resourceLocator);
            }
        }
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode]
        internal Delegate _CreateDelegate(Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.main_grid = (Canvas)target;
                    return;

                case 2:
                    this.img_title = (Image)target;
                    return;


                case 3:
                    this.img_arrow = (Image)target;
                    this.img_arrow.MouseDown += new MouseButtonEventHandler(this.img_arrow_MouseDown);
                    this.img_arrow.MouseEnter += new MouseEventHandler(this.img_arrow_MouseEnter);
                    this.img_arrow.MouseLeave += new MouseEventHandler(this.img_arrow_MouseLeave);
                    this.img_arrow.MouseUp += new MouseButtonEventHandler(this.img_arrow_MouseUp);
                    return;

                case 4:
                    this.img_currdownerror = (Image)target;
                    return;

                case 5:
                    this.tb_download_num = (TextBlock)target;
                    return;


                case 6:
                    this.tb_download_per = (TextBlock)target;
                    return;

                case 7:
                    this.img_clear_cur = (Image)target;
                    this.img_clear_cur.MouseDown += new MouseButtonEventHandler(this.img_clear_cur_MouseDown);
                    this.img_clear_cur.MouseLeave += new MouseEventHandler(this.img_clear_cur_MouseLeave);
                    this.img_clear_cur.MouseEnter += new MouseEventHandler(this.img_clear_cur_MouseEnter);
                    this.img_clear_cur.MouseUp += new MouseButtonEventHandler(this.onCancleClicked);
                    return;

                case 8:
                    this.img_pause_cur = (Image)target;
                    this.img_pause_cur.MouseDown += new MouseButtonEventHandler(this.onPauseClicked);
                    this.img_pause_cur.MouseLeave += new MouseEventHandler(this.img_pause_cur_MouseLeave);
                    this.img_pause_cur.MouseEnter += new MouseEventHandler(this.img_pause_cur_MouseEnter);
                    this.img_pause_cur.MouseUp += new MouseButtonEventHandler(this.img_pause_cur_MouseUp);
                    return;

                case 9:
                    this.download_pro = (Canvas)target;
                    return;

                case 10:
                    this.img_progress_cur = (Image)target;
                    return;


                case 11:
                    this.img_progress_left = (Image)target;
                    return;


                case 12:
                    this.img_progress_mid = (Image)target;
                    return;


                case 13:
                    this.img_progress_right = (Image)target;
                    return;


                case 14:
                    this.dwWatingListbg = (Canvas)target;
                    return;


                case 15:
                    this.dwWatingList = (Canvas)target;
                    return;


                case 16:
                    this.tp_refresh = (ThreePicButton)target;
                    return;


                case 17:
                    this.tp_deleteall = (ThreePicButton)target;
                    return;
        }
        this._contentLoaded = true;
    }
}
}
