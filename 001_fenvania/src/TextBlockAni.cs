/*
 * Turns a TextBlock into a marquee. When a name is wider than the block, a timer rotates the text
 * one character every 200 ms, with trailing spaces padding the gap before the text repeats.
 * StartAni measures the name and starts the timer; StopAni restores the full name with ellipsis
 * trimming.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;


namespace fenvania
{
    public class TextBlockAni
    {
        private int _iPosName;

        private readonly System.Windows.Forms.Timer _mTimer = new System.Windows.Forms.Timer();
        readonly private System.Windows.Controls.TextBlock _textNameTumnail;
        private string _strNameScroll = "";
        private string _strName = "";

        public TextBlockAni(System.Windows.Controls.TextBlock temp)
        {
            _mTimer.Tick += TimerTick;
            _textNameTumnail = temp;
            _strName = _textNameTumnail.Text.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private void InitData()
        {
            double textwidth = MeasureTextWidth(_strName, _textNameTumnail.FontSize, _textNameTumnail.FontFamily);
            // Uses ActualWidth, so the block has to be laid out first. Before layout the width is
            // 0 and any non-empty name counts as too wide.
            if (textwidth > _textNameTumnail.ActualWidth)
            {
                double spacewidth = MeasureTextWidth(" ", _textNameTumnail.FontSize, _textNameTumnail.FontFamily);
                // Padding is about one block-width of spaces. With ActualWidth 100 and a space 4
                // wide, imaxspace is 25, and after the decrement the loop below appends 24 spaces.
                int imaxspace = Convert.ToInt32(_textNameTumnail.ActualWidth / spacewidth);

                _strNameScroll = _strName;

                imaxspace -= 1;
                while (imaxspace-- > 0)
                    _strNameScroll += " ";

                _iPosName = 0;
                _mTimer.Interval = 200;
                _mTimer.Enabled = true;
            }
            else
            {
                _mTimer.Enabled = false;
                _strNameScroll = "";
                _textNameTumnail.Text = _strName;
            }
        }

        private void TimerTick(Object sender, EventArgs e)
        {
            if(_strNameScroll.Length != 0)
            {
                // Rotates by _iPosName: with "ab " and position 1, this shows "b " followed by
                // "a".
                _textNameTumnail.Text = _strNameScroll.Substring(_iPosName) + _strNameScroll.Remove(_iPosName);
                _iPosName = (_iPosName + 1) % _strNameScroll.Length;                
            }   
        }

        public void StartAni(string strname)
        {
            _strName = strname;
            _textNameTumnail.TextTrimming = TextTrimming.None;
            InitData();
        }

        public void StopAni()
        {
            _mTimer.Enabled = false;
            _textNameTumnail.Text = _strName;
            _textNameTumnail.TextTrimming = TextTrimming.CharacterEllipsis;
        }

        /// <summary>
        /// WidthIncludingTrailingWhitespace is needed because plain Width leaves out trailing
        /// spaces, which would make a lone space measure 0.
        /// </summary>
        private double MeasureTextWidth(string text, double fontSize, FontFamily fontFamily)
        {
            var formatTest = new FormattedText(
              text,
              System.Globalization.CultureInfo.InvariantCulture,
              FlowDirection.LeftToRight,
              new Typeface(fontFamily.ToString()),
              fontSize,
              Brushes.Black);
            return formatTest.WidthIncludingTrailingWhitespace;
        }

     }

}
