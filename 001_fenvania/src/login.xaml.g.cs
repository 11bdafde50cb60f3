#pragma warning disable 1591

namespace fenvania {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// login_window
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class login_window : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.Canvas main_canvas;
        
        internal System.Windows.Controls.Viewbox viewbox;
        
        internal System.Windows.Controls.Canvas login_canvas;
        
        internal System.Windows.Controls.Label lb_login;
        
        internal fenvania.ThreePicButton button1;
        
        internal fenvania.ThreePicButton button2;
        
        internal fenvania.ThreePicButton button_close;
        
        internal System.Windows.Controls.Image Warning_Pic;
        
        internal System.Windows.Controls.Label Warning_Text;
        
        internal System.Windows.Controls.Label lb_Account;
        
        internal System.Windows.Controls.TextBox textBox_Account_in;
        
        internal System.Windows.Controls.Label lb_psw;
        
        internal System.Windows.Forms.Integration.WindowsFormsHost TextBoxFormsHost;
        
        internal System.Windows.Controls.Image img_unchecked;
        
        internal System.Windows.Controls.Image img_checked;
        
        internal System.Windows.Controls.Label lb_remeAcc;
        
        internal System.Windows.Controls.TextBlock lb_resetpsw;
        
        internal System.Windows.Controls.TextBlock lb_forgetpsw;
        
        internal System.Windows.Controls.TextBlock lb_newaccount;
        
        internal System.Windows.Controls.Label lb_warning;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/DaldaTec.0;component/popuppage/login.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\popuppage\login.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.main_canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 2:
            this.viewbox = ((System.Windows.Controls.Viewbox)(target));
            return;
            case 3:
            this.login_canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 4:
            this.lb_login = ((System.Windows.Controls.Label)(target));
            return;
            case 5:
            this.button1 = ((fenvania.ThreePicButton)(target));
            return;
            case 6:
            this.button2 = ((fenvania.ThreePicButton)(target));
            return;
            case 7:
            this.button_close = ((fenvania.ThreePicButton)(target));
            return;
            case 8:
            this.Warning_Pic = ((System.Windows.Controls.Image)(target));
            return;
            case 9:
            this.Warning_Text = ((System.Windows.Controls.Label)(target));
            return;
            case 10:
            this.lb_Account = ((System.Windows.Controls.Label)(target));
            return;
            case 11:
            this.textBox_Account_in = ((System.Windows.Controls.TextBox)(target));
            return;
            case 12:
            this.lb_psw = ((System.Windows.Controls.Label)(target));
            return;
            case 13:
            this.TextBoxFormsHost = ((System.Windows.Forms.Integration.WindowsFormsHost)(target));
            return;
            case 14:
            this.img_unchecked = ((System.Windows.Controls.Image)(target));
            
            #line 85 "..\..\popuppage\login.xaml"
            this.img_unchecked.MouseEnter += new System.Windows.Input.MouseEventHandler(this.img_unchecked_MouseEnter);
            
            #line default
            #line hidden
            
            #line 86 "..\..\popuppage\login.xaml"
            this.img_unchecked.MouseLeave += new System.Windows.Input.MouseEventHandler(this.img_unchecked_MouseLeave);
            
            #line default
            #line hidden
            
            #line 87 "..\..\popuppage\login.xaml"
            this.img_unchecked.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.img_unchecked_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 15:
            this.img_checked = ((System.Windows.Controls.Image)(target));
            
            #line 88 "..\..\popuppage\login.xaml"
            this.img_checked.MouseEnter += new System.Windows.Input.MouseEventHandler(this.img_checked_MouseEnter);
            
            #line default
            #line hidden
            
            #line 89 "..\..\popuppage\login.xaml"
            this.img_checked.MouseLeave += new System.Windows.Input.MouseEventHandler(this.img_checked_MouseLeave);
            
            #line default
            #line hidden
            
            #line 90 "..\..\popuppage\login.xaml"
            this.img_checked.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.img_checked_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 16:
            this.lb_remeAcc = ((System.Windows.Controls.Label)(target));
            return;
            case 17:
            this.lb_resetpsw = ((System.Windows.Controls.TextBlock)(target));
            
            #line 92 "..\..\popuppage\login.xaml"
            this.lb_resetpsw.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.lb_resetpsw_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 18:
            this.lb_forgetpsw = ((System.Windows.Controls.TextBlock)(target));
            
            #line 93 "..\..\popuppage\login.xaml"
            this.lb_forgetpsw.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.lb_forgetpsw_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 19:
            this.lb_newaccount = ((System.Windows.Controls.TextBlock)(target));
            
            #line 94 "..\..\popuppage\login.xaml"
            this.lb_newaccount.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.lb_newaccount_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 20:
            this.lb_warning = ((System.Windows.Controls.Label)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
