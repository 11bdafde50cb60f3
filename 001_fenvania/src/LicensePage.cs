/*
 * Shows the installer's license-agreement step, centred over the main window, and reports
 * acceptance back through SetEULAEvent. The constructor fills the labels from CommonString, sizes
 * itself to the main window's resolution and builds the agreement text through load_eula.
 * load_eula reads a file with LoadFile when one is found, or falls back to LoadDefaultString, then
 * wraps the text box in a scroller. The visibility of img_checked is the only record of the tick
 * box: the two click handlers flip it and enable or grey out the OK button together. The terms and
 * privacy links open a MyBrower on the promotion page's canvas and hide this page until that
 * browser raises its close event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Media;
using System.Runtime.InteropServices;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace fenvania
{
    /// <summary>
    /// LicensePage.xaml 的交互逻辑
    /// </summary>
    public partial class LicensePage : UserControl
    {
        /// <summary>
        /// Owner window, kept for its resolution and for the promotion page's canvas. This page is
        /// added to that canvas, removes itself from it, and places browser overlays on it.
        /// </summary>
        private MainWindow main_win;
        /// <summary>
        /// Backing delegate for SetEULAEvent. The custom add and remove accessors combine handlers
        /// into this field, and btn_ok_Click invokes it directly.
        /// </summary>
        private SetEULADelegate ax;
        /// <summary>
        /// Raised once the user has ticked the box and pressed OK. Subscribers are stored in ax
        /// rather than in a compiler-generated field.
        /// </summary>
        public event SetEULADelegate SetEULAEvent
        {
            add { ax += value; }
            remove { ax -= value; }
        }
        /// <summary>
        /// The caller passes the main window, and this page copies its cur_resolution size. Every
        /// label and button caption comes from CommonString, so the text follows whatever strings
        /// that class supplies.
        /// </summary>
        public LicensePage(MainWindow mainwindow)
        {
            InitializeComponent();

            lb_installation.Content = CommonString.strInstallation;
            lb_license_agreement.Content = CommonString.strLicenseAgreement;
            tb_terms_of_use.Text = CommonString.strTermsofUse;
            tb_privacy_policy.Text = CommonString.strPrivacyPolice;
            lb_sub_title.Content = CommonString.strLicenseRead;
            lb_license_accept.Content = CommonString.strIAccept;
            btn_ok.Content = CommonString.strOk;
            btn_cancel.Content = CommonString.strCancel;

            // main_win must be assigned before the size lines below, which read cur_resolution
            // from it.
            main_win = mainwindow;
            this.Width = main_win.cur_resolution.Width;
            this.Height = main_win.cur_resolution.Height;
            // Centres the fixed 595 by 500 area inside the full page. For example, a 1280 by 720
            // resolution gives a left of (1280 - 595) / 2 = 342.5 and a top of (720 - 500) / 2 =
            // 110.
            Canvas.SetLeft(center_canvas, (this.Width - 595) / 2);
            Canvas.SetTop(center_canvas, (this.Height - 500) / 2);

            // The agreement text is built before the page is shown. The OK button then starts
            // disabled and faded to 0.3 opacity, matching the initially hidden img_checked, so
            // nothing can be accepted until the box is ticked.
            load_eula();
            btn_ok.IsEnabled = false;
            btn_ok.Opacity = 0.3;
        }

        /// <summary>
        /// Fallback agreement text, used when no license file path is given or the file does not
        /// exist. It builds a new FlowDocument with a single paragraph holding one Run, and
        /// replaces whatever document rtb had.
        /// </summary>
        private void LoadDefaultString(RichTextBox rtb)
        {
            FlowDocument document = new FlowDocument();

            // The text is a verbatim literal, so its line breaks are kept as written, and each
            // doubled quote inside it becomes a single quote character in the displayed text.
            document.Blocks.Add(new Paragraph(new Run(@"@Vibe SOFTWARE END USER LICENSE AGREEMENT

NOTICE: This is a legally binding contract between you (@""You"" and @""Your""), the end user, and ObroDor Computer Inc., @Vibe software (@""@Vibe"" or @""Eee @Vibe"" or @""BRIVERIA @Vibe"" or @""we"" and @""us"" or @""our"").

@Vibe PROVIDES THE SOFTWARE TO YOU ONLY UPON THE CONDITION THAT YOU ACCEPT ALL OF THE TERMS AND CONDITIONS CONTAINED IN THIS LICENSE AGREEMENT. BY CLICKING ON THE @""ACCEPT"" OR @""YES"" BUTTON OR OTHERWISE ASSENT ELECTRONICALLY, BY INSTALLING OR USING @Vibe, BY ACCESSING ANY WEB SITE OWNED OR CONNECTED TO @Vibe, YOU ARE INDICATING THAT YOU HAVE READ AND UNDERSTOOD THIS AGREEMENT, AND THAT YOU AGREE TO BE BOUND BY ALL OF ITS TERMS AND CONDITIONS. THIS AGREEMENT SETS FORTH YOUR RIGHTS AND OBLIGATIONS WITH RESPECT TO USING ANY VERSION OF @Vibe SOFTWARE. ANY INFORMATION OR DATA OF ANY KIND OF NATURE, INCLUDING BUT WITHOUT LIMITATION TO ANY ARTWORK, TEXT, VIDEO, AUDIO, OR PICTURES SERVED THROUGH @Vibe SOFTWARE OR @Vibe WEB SITE (COLLECTIVELY THE @""CONTENT""). IF YOU DO NOT AGREE TO THESE TERMS AND CONDITIONS, DO NOT CONTINUE THE REGISTRATION PROCESS AND @Vibe SOFTWARE WILL NOT BE LICENSED TO YOU. YOU SHOULD THEN DELETE ANY DOWNLOADED COPIES OF @Vibe SOFTWARE AND CEASE USING ANY CONTENT OR SERVICES PROVIDED THROUGH @Vibe. 

1.Scope of License

By downloading, registering, or using @Vibe, you may be eligible to enjoy some free access or subscription services including but not limited to: radio, music, learning, e-reading/e-books, videos, liveTV and games. The subscription service gives you instant, unlimited access to high quality streams and conditional downloads of our digital content files, provided that our digital content is subject to respective restrictions and digital rights management restrictions applicable to such digital content.

You are forbidden to and shall not:

(1) modify, translate, reverse engineer, decompile, disassemble (except to the extent that this restriction is expressly prohibited by law) or create derivative works based upon the application or any portion thereof; (2) copy @Vibe software or any portion thereof; (3) sell, rent, lease, transfer, distribute, broadcast, display or otherwise assign any rights to @Vibe software to any third party; (4) remove any proprietary notices or labels on @Vibe software; (5) use @Vibe software in conjunction with any device or service designed to circumvent technological measures employed to control access to, or the rights in, a content file or other work protected by the copyright laws of any jurisdiction; (6) use @Vibe software for any commercial or illegal purpose; (7) use @Vibe software to invade the privacy of, or obtain personal information about, any @Vibe software account holder or user, or to obtain a list of @Vibe software account holders or users; (8) copy, modify, erase or damage any information contained on computer servers used or controlled through @Vibe software or any third party used in connection with the @Vibe software or the services provided through @Vibe software; (9) use @Vibe software to violate any legal right of any third party, including any publicity or privacy right, copyright or other intellectual property right, or to take any action that is harassing, libelous, defamatory, abusive, tortuous, threatening, harmful or otherwise objectionable; or use any data mining, robots, or similar data gathering and or extraction tools in connection with @Vibe software; (10) use @Vibe software to post or transmit any unsolicited advertising or promotional materials; (11) access or use any password protected, secure or non-public areas of @Vibe software except as specifically authorized in writing (unauthorized individuals attempting to access these areas of @Vibe software may be subject to prosecution); or (12) impersonate or misrepresent your affiliation with any person or entity.

NOTICE: when you subscribe to our service, you agree to the terms and @Vibe Terms and Conditions and Privacy Policy. Any information that you supply to us will be governed by the Terms and Conditions, as well as the terms described in the Privacy Policy. 

2.Upgrades

You acknowledge that we, in our sole discretion, may issue upgraded versions of @Vibe software from time to time, and may automatically electronically upgrade the version of @Vibe software that you are using on your device. You consent to such automatic upgrading, and agree that this Agreement (as amended from time to time in our sole discretion) will govern all such upgraded @Vibe versions.

@Vibe software will operate only on those hardware and software platforms specified in @Vibe software documentation. It is your responsibility to ensure that you have the appropriate software, hardware and internet connection to operate the then-current version of @Vibe software. We reserve all rights to cease supporting any hardware or software platform at any time, with or without notice.

NOTICE: we may also modify the software at any time without notice and may discontinue any service through @Vibe software at any time without notice.

3.Beta version 

In regards to the beta version release, your license to use @Vibe software may expire with or without indication of time period after installation (or such other period as indicated by @Vibe software) and @Vibe software may be modified or cease to function. While we intend to distribute a commercial release of @Vibe software, we reserve the right at any time not to release a commercial release of @Vibe software or, if released, to alter features, specifications, capabilities, functions, licensing terms, release dates, general availability or other characteristics of the commercial release. You agree that the beta release or pre-release versions of @Vibe are not suitable for production use and may contain errors affecting their proper operation. You agree that you will not do anything to circumvent or defeat the features designed to stop @Vibe software from operating after the license expires.

4.Registration

It may not be required to register before installing or using @Vibe software or services provided through @Vibe software. However, you agree to provide true, accurate, current and complete information about yourself if prompted and requested by the registration process (such information being the @""Account Information""). You agree to update your Account Information in order to keep such information current.

During the registration process to use @Vibe software, you will create a password and a user name. Once you have completed the registration process, we will set up an account for you. You are solely and entirely responsible for maintaining the confidentiality of your password and user name. Furthermore, you are solely and entirely responsible for any and all activities that occur under your account.

5.Third Party License and Materials

@Vibe software may enable access to third party licensors services and web sites. You acknowledge that by accessing their service through @Vibe software, it may request your consent to accept new conditions and terms and additional terms of service that may be indicated by such third party. You also acknowledge and agree that we will not be responsible for the agreement between you and such third party.

You understand that by using @Vibe software, you may encounter content that may be indecent, or objectionable, which content may or may not be identified as have such nature. Nevertheless, you agree to use the @Vibe software at your own discretion whether the third party licensor shall not have any liability to you for content that may be found offensive or objectionable.

6.COPYRIGHT

You agree that any service provided through @Vibe software contain proprietary content, information and material that shares the nature of applicable intellectual property and other laws, including but not limited to copyright. No portion of @Vibe software service may be reproduced in any form or by any means to modify, rent, lease, load, sell, distribute, or create derivative works based. Unauthorized copying or distribution of copyrighted content is an infringement of the copyright holder's rights. At our discretion and in appropriate circumstances, we may revoke the license of users who infringe upon the copyright, or other intellectual property rights, of others. If you are an artist or other copyright holder who believes that our service is hosting or linking directly to infringing copies of your work, please let us know. 

7.Disclaimer of Warranty

THE APPLICATION IS PROVIDED @""AS IS"" AND @""AS AVAILABLE"" WITHOUT ANY REPRESENTATION OR WARRANTY OF ANY KIND, EXPRESS OR IMPLIED, AS TO THE APPLICATION OR ITS OPERATION. TO THE MAXIMUM EXTENT PERMITTED BY APPLICABLE LAW, US AND ITS DISTRIBUTION AND SYNDICATION PARTNERS DISCLAIM ALL WARRANTIES, INCLUDING WITHOUT LIMITATION, ANY IMPLIED WARRANTIES OF MERCHANTABILITY, FITNESS FOR A PARTICULAR PURPOSE, AND NONINFRINGEMENT.

USE OF @Vibe SOFTWARE IS AT YOUR OWN RISK. WE MAKE NO WARRANTY THAT @Vibe SOFTWARE WILL MEET YOUR REQUIREMENTS, OR THAT @Vibe SOFTWARE WILL BE UNINTERRUPTED, TIMELY, SECURE, OR ERROR FREE; NOR DOES OBRODOR COMPUTER INC. MAKE ANY WARRANTY AS TO THE RESULTS THAT MAY BE OBTAINED FROM THE APPLICATION OR AS TO THE ACCURACY OR RELIABILITY OF ANY CONTENT OBTAINED THROUGH THE APPLICATION. WE MAKE NO WARRANTY REGARDING ANY GOODS, CONTENT OR SERVICES PURCHASED OR OBTAINED THROUGH THE APPLICATION OR ANY TRANSACTIONS ENTERED INTO THROUGH @Vibe SOFTWARE. 

8.Limitation of liability

THE ENTIRE RISK ARISING OUT OF THE USE AND/OR PERFORMANCE OF @Vibe SOFTWARE REMAINS WITH YOU. IN NO EVENT SHALL US, ITS DISTRIBUTION AND SYNDICATION PARTNERS OR LICENSORS OR ANY OF THEIR RESPECTIVE OFFICERS, DIRECTORS, EMPLOYEES, AGENTS OR AFFILIATES BE LIABLE FOR ANY CONSEQUENTIAL, INCIDENTAL, DIRECT, INDIRECT, SPECIAL, PUNITIVE, OR OTHER DAMAGES WHATSOEVER (INCLUDING, WITHOUT LIMITATION, DAMAGES FOR LOSS OF BUSINESS PROFITS, BUSINESS INTERRUPTION, LOSS OF BUSINESS INFORMATION, OR OTHER PECUNIARY LOSS) ARISING OUT OF OR RELATING TO THIS AGREEMENT OR THE USE OF OR INABILITY TO USE @Vibe SOFTWARE OR ANY PART THEREOF, EVEN IF WE HAVE BEEN ADVISED OF THE POSSIBILITY OF SUCH DAMAGES. BECAUSE SOME JURISDICTIONS DO NOT ALLOW THE EXCLUSION OR LIMITATION OF LIABILITY FOR CONSEQUENTIAL OR INCIDENTAL DAMAGES, SOME OF THE ABOVE LIMITATIONS MAY NOT APPLY TO YOU, BUT THEY SHALL APPLY TO THE MAXIMUM EXTENT PERMITTED BY LAW.

9.Indemnity

You agree to indemnify and hold ObroDor Computer Inc, @Vibe Software service and its parents, members, subsidiaries, affiliates, service providers, syndicators, distributors, licensors, officers, directors and employees, harmless from any claim or demand, including reasonable attorneys' fees, made by any third party due to, or arising out of or related to your violation of this Agreement, or your violation of any law, regulation or third-party right.

10.Termination

This Agreement is effective until terminated by you, us, or the licensors. Your rights to use @Vibe Software will be terminated automatically without notice if you fail to comply with any of the terms and conditions mentioned in this Agreement. Upon termination of this Agreement, you shall cease all use of @Vibe Software or any of its services either in copies, full or partial.

11.Governing Law

@Vibe software is provided with restricted rights. This Agreement shall be governed by, and construed in accordance with, the substantive laws of Republic of China.
")));

            // Colour, font and size are set on the FlowDocument itself, so the single paragraph
            // inherits them. White text fits the transparent background that load_eula gives the
            // box.
            document.Foreground = Brushes.White;
            document.FontFamily = new FontFamily("Segoe UI");
            document.FontSize = 12;

            rtb.Document = document; 
        }

        /// <summary>
        /// Replaces the whole content of richTextBox with the file's content. The TextRange spans
        /// ContentStart to ContentEnd, so Load overwrites everything rather than appending. Any
        /// exception from opening the file or parsing it is swallowed. In that case the box keeps
        /// whatever content it already had, and no fallback text is loaded.
        /// </summary>
        private static void LoadFile(string filename, RichTextBox richTextBox)
        {
            try
            {
                using (FileStream fileStream = File.OpenRead(filename))
                {
                    TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    string dataFormat = DataFormats.Text;
                    // The format is picked from the extension, compared without regard to case.
                    // ".XAML" and ".xaml" both load as XAML, ".rtf" loads as RTF, and any other
                    // extension, or none, loads as plain text.
                    string extension = System.IO.Path.GetExtension(filename);
                    if (string.Compare(extension, ".xaml", true) == 0)
                    {
                        dataFormat = DataFormats.Xaml;
                    }
                    else if (string.Compare(extension, ".rtf", true) == 0)
                    {
                        dataFormat = DataFormats.Rtf;
                    }

                    textRange.Load(fileStream, dataFormat);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Accepts only while the tick image is visible. This repeats the check even though the
        /// button is disabled in the unticked state. The page removes itself from the promotion
        /// page's canvas before notifying subscribers, so a handler that shows the next step finds
        /// this page already gone.
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (img_checked.Visibility == Visibility.Visible)
            {
                main_win.m_promotionpage.main_canvas.Children.Remove(this);
                // Invokes every handler attached through SetEULAEvent. It expects at least one
                // subscriber to have been attached by the time the user can press OK.
                ax();
            }
        }

        /// <summary>
        /// Declining goes straight to common.KillSelf. There is no confirmation step, and
        /// SetEULAEvent is not raised.
        /// </summary>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            common.KillSelf();
        }

        /// <summary>
        /// Clicking the unticked image ticks the box. It makes img_checked visible and restores the
        /// OK button to fully enabled.
        /// </summary>
        private void img_unchecked_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            img_checked.Visibility = Visibility.Visible;
            btn_ok.IsEnabled = true;
            btn_ok.Opacity = 1;
        }

        /// <summary>
        /// Clicking the tick image clears it again. It returns the OK button to the same disabled,
        /// 0.3-opacity state the constructor sets.
        /// </summary>
        private void img_checked_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            img_checked.Visibility = Visibility.Hidden;
            btn_ok.IsEnabled = false;
            btn_ok.Opacity = 0.3;
        }

        /// <summary>
        /// Hover handlers for the two tick-box images. Each one constructs a SetImgBinding with a
        /// different row path for the same image, and enter and leave use different rows. The
        /// created object is not stored, so any effect comes from its constructor alone.
        /// </summary>
        private void img_unchecked_MouseEnter(object sender, MouseEventArgs e)
        {
            SetImgBinding sib = new SetImgBinding("Rows[16][1]", img_unchecked);
        }

        private void img_unchecked_MouseLeave(object sender, MouseEventArgs e)
        {
            SetImgBinding sib = new SetImgBinding("Rows[14][1]", img_unchecked);
        }

        private void img_checked_MouseEnter(object sender, MouseEventArgs e)
        {
            SetImgBinding sib = new SetImgBinding("Rows[17][1]", img_checked);
        }

        private void img_checked_MouseLeave(object sender, MouseEventArgs e)
        {
             SetImgBinding sib = new SetImgBinding("Rows[15][1]", img_checked);
        }

        /// <summary>
        /// Opens the terms-of-use URL in a new MyBrower overlay. The overlay is placed on the
        /// promotion page's canvas, not inside this control, because this control is hidden right
        /// after. A z-index of 100 lifts it above the other children there, and the left offset of
        /// 11 positions it horizontally. Each click creates a new instance, and each instance wires
        /// its own close handler.
        /// </summary>
        private void tb_terms_of_use_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            MyBrower mbw = new MyBrower(CommonString.strTermsofUseURL);
            mbw.closeEvent += new CloseDelegate(mbw_closeEvent);
            main_win.m_promotionpage.main_canvas.Children.Add(mbw);
            Panel.SetZIndex(mbw, 100);
            Canvas.SetLeft(mbw, 11);
            mbw.Visibility = Visibility.Visible;
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Same flow as the terms link, but for the privacy-policy URL. Both overlays report back
        /// through mbw_closeEvent.
        /// </summary>
        private void tb_privacy_policy_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            MyBrower mbw = new MyBrower(CommonString.strPrivacyPolicyURL);
            mbw.closeEvent += new CloseDelegate(mbw_closeEvent);
            main_win.m_promotionpage.main_canvas.Children.Add(mbw);
            Panel.SetZIndex(mbw, 100);
            Canvas.SetLeft(mbw, 11);
            mbw.Visibility = Visibility.Visible;
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Brings the agreement page back when a browser overlay closes, and moves keyboard focus
        /// to the promotion page. The main_win check skips both steps if the owner window reference
        /// is not set.
        /// </summary>
        private void mbw_closeEvent()
        {
            if (main_win != null)
            {
                this.Visibility = Visibility.Visible;
                main_win.m_promotionpage.Focus();
            }
        }

        /// <summary>
        /// Builds the scrolling agreement view. The file path comes from
        /// MulStr.GetLicenseAgreementPath. A null or empty path, or a path to a missing file, both
        /// lead to LoadDefaultString. Only an existing file goes through LoadFile, which keeps the
        /// box's existing content if reading fails.
        /// </summary>
        private void load_eula()
        {
            String tour = "";
            tour = MulStr.GetLicenseAgreementPath();

            RichTextBox rich_txt_box = new RichTextBox();
            // IsDocumentEnabled lets elements inside the loaded document, such as hyperlinks in
            // XAML or RTF content, respond to the user instead of behaving as inert text.
            rich_txt_box.IsDocumentEnabled = true;
            rich_txt_box.BorderBrush = Brushes.Transparent;
            rich_txt_box.BorderThickness = new Thickness(0);
            rich_txt_box.Background = Brushes.Transparent;
            // The box gets a fixed width of 474 so the text wraps within the scroll area, while
            // its height is left to grow with the content. Border and background are transparent
            // so only the text shows on the page.
            rich_txt_box.Width = 474;
            rich_txt_box.BorderBrush = Brushes.Transparent;
            if (!String.IsNullOrEmpty(tour))
            {
                if (File.Exists(tour))
                    LoadFile(tour, rich_txt_box);
                else
                    LoadDefaultString(rich_txt_box);
            }
            else
                LoadDefaultString(rich_txt_box);

            // myScroll takes a list of elements, so the single text box is wrapped in a one-item
            // list before it is passed in.
            List<UIElement> list = new List<UIElement>();
            list.Add(rich_txt_box);
            myScroll sc = new myScroll(list, 134, 174, 500, false);
            // scroll_canvas is cleared first, so calling load_eula again replaces the earlier
            // scroller instead of stacking a second one on top.
            scroll_canvas.Children.Clear();
            scroll_canvas.Children.Add(sc);
        }

    }

    /// <summary>
    /// Holds integer message identifiers as static fields. The only member besides them is an empty
    /// constructor, so the values are meant to be read directly from the class.
    /// </summary>
    public class WM_MESSAGE
    {
        public WM_MESSAGE()
        {
        }

        /// <summary>
        /// Consecutive values from 0x401 to 0x40B, each one distinct. The fields are static but not
        /// readonly or const, so any code that can see them can also reassign them.
        /// </summary>
        public static int MS_GetDataOk=0x401;
        public static int MS_LoginOk = 0x402;
        public static int MS_LoginFailed = 0x403;
        public static int MS_ContainerDataOk = 0x404;
        public static int MS_ShowAndGetData = 0x405;
        public static int MS_NotifyLiveUpData = 0x406;
        public static int MS_NotifyReturnOk = 0x407;
        public static int MS_IninWindow = 0x408;
        public static int MS_WebFailed = 0x409;
        public static int MS_GetRegionFromIP = 0x40A;
        public static int MS_AutoLaunch = 0x40B;
    }
}
