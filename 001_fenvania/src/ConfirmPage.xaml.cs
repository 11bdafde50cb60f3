/*
 * Shows a confirmation dialog that asks for either an account ID or a password, chosen by the
 * constructor's b_userid flag. Account mode uses the WPF textBox_Account_in, and password mode
 * uses a masked WinForms TextBox placed inside TextBoxFormsHost. OK hides the dialog and then
 * raises OkClickEvent with the entered text, while Cancel only hides it. When MainWindow.bOpenAni
 * is true, both buttons first run a Popup_Animation storyboard and do their work in its Completed
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using System.Web;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.CodeDom.Compiler;
using System.Windows.Markup;
using System.Windows.Annotations;

namespace fenvania
{
    /// <summary>
    /// Receives the text the user typed, which is the account ID or the password depending on the
    /// dialog's mode.
    /// </summary>
    public delegate void OkClickDelegate(string userid);

    /// <summary>
    /// Interaction logic for ConfirmPage.xaml
    /// </summary>
    public partial class ConfirmPage : UserControl
    {
        /// <summary>
        /// Subscribers are stored in the private _OkClickEvent, and the dialog raises it only after
        /// it has hidden itself.
        /// </summary>
        public event OkClickDelegate OkClickEvent
        {
            add { _OkClickEvent += value; }
            remove { _OkClickEvent -= value; }
        }
        private MainWindow main_win;

        /// <summary>
        /// Created only in password mode, so it stays null in account mode; the OK paths read it
        /// only when b_UserID is false.
        /// </summary>
        public System.Windows.Forms.TextBox tb_password;
        bool b_UserID = false;

        /// <summary>
        /// InitializeComponent must run first because every named control used below is created by
        /// it.
        /// </summary>
        public ConfirmPage(MainWindow mainwindow, bool b_userid)
        {    
            InitializeComponent();
            main_win = mainwindow;
            button1.Content = CommonString.strOk;
            button2.Content = CommonString.strCancel;

            this.Width = main_win.cur_resolution.Width;
            this.Height = main_win.cur_resolution.Height;

            main_canvas.Width = this.Width;
            main_canvas.Height = this.Height;

            if (main_win.bOpenAni == true)
            {      
                viewbox.Stretch = Stretch.Fill;
            }
            else
            {
                viewbox.Stretch = Stretch.None;
                // 416x235 is the dialog's fixed size, so it is centred and raised by 40; at
                // 1280x720 it is placed at left (1280-416)/2 = 432 and top (720-235)/2 - 40 =
                // 202.5.
                Canvas.SetLeft(viewbox, (this.Width - 416 ) / 2);
                Canvas.SetTop(viewbox, (this.Height - 235) / 2 - 40);
            }

            b_UserID = b_userid;
            if (b_UserID == true)
            {          
                Warning_Text.Text = CommonString.strConfirmUserID;
                lb_acc_psw.Content = CommonString.strAccount;

                // Removes the unused password host so that only the account text box is shown.
                login_canvas.Children.Remove(TextBoxFormsHost);

                lb_warning.Content = CommonString.strWrongAcc;

                // UserControl_Loaded calls Focus again once the control has loaded.
                textBox_Account_in.Focus();
            }
            else
            {         
                Warning_Text.Text = CommonString.strConfirmPassword;
                lb_acc_psw.Content = CommonString.strPsw;

                login_canvas.Children.Remove(textBox_Account_in);

 
                // A WinForms box hosted in WindowsFormsHost; PasswordChar masks what the user
                // types.
                tb_password = new System.Windows.Forms.TextBox();
                tb_password.BackColor = System.Drawing.Color.FromArgb(87, 109, 115);
                tb_password.ForeColor = System.Drawing.Color.White;
                tb_password.BorderStyle = System.Windows.Forms.BorderStyle.None;

                tb_password.PasswordChar = '*';

                // 将 TextBox 放置到 WindowsFormsHost 控件中
                TextBoxFormsHost.Child = tb_password;   
                tb_password.Text = "";


                lb_warning.Content = CommonString.strWrongPsw;
                

            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (b_UserID == true)
            {
                textBox_Account_in.Focus();
            }
        }

        private event OkClickDelegate _OkClickEvent;

        private void ok_Click(object sender, RoutedEventArgs e)
        {
           
            // With animation on, hiding and raising the event are left to sb_Completed_OK, so
            // callers get the text only after the storyboard ends.
            if (main_win.bOpenAni == true)
            {            
                Popup_Animation popup = new Popup_Animation(this.viewbox, 416, 235, this.main_canvas.Width, this.main_canvas.Height-80, false);
                popup.sb.Completed += new EventHandler(sb_Completed_OK);
                popup.sb.Begin(viewbox, true); 
            }
            else
            {        
                this.Visibility = Visibility.Hidden;
                // The check stops a null call when no handler is subscribed.
                if (_OkClickEvent != null)
                {
                    if (b_UserID == true)
                        _OkClickEvent(this.textBox_Account_in.Text);
                    else
                        _OkClickEvent(tb_password.Text);
                }
            }
        }
        /// <summary>
        /// Runs when the OK storyboard completes and does the same as the non-animated branch of
        /// ok_Click.
        /// </summary>
        void sb_Completed_OK(object sender, EventArgs e)
        {
           
            {
                this.Visibility = Visibility.Hidden;
                if (_OkClickEvent != null)
                {
                    if (b_UserID == true)
                        _OkClickEvent(this.textBox_Account_in.Text);
                    else
                        _OkClickEvent(tb_password.Text);
                }
            }        
        }

        /// <summary>
        /// Cancel never raises OkClickEvent, so subscribers are not told that the dialog closed.
        /// </summary>
        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            if (main_win.bOpenAni == true)
            {          
                Popup_Animation popup = new Popup_Animation(this.viewbox, 416, 235, this.main_canvas.Width, this.main_canvas.Height-80, false);
                popup.sb.Completed += new EventHandler(sb_Completed_Cancel);
                popup.sb.Begin(viewbox, true); 
            }
            else
            {        
                this.Visibility = Visibility.Hidden;
            }
        }
        void sb_Completed_Cancel(object sender, EventArgs e)
        {
         
            {           
                this.Visibility = Visibility.Hidden;
            }      
        }
    }
}
