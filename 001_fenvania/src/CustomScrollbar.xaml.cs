/*
 * Builds a skinned scrollbar out of image pieces placed by margins on a Canvas: two arrow buttons,
 * a three-part track and a three-part drag thumb. The constructor loads a skin DataTable as the
 * DataContext, and every image binds to a "Rows[r][c]" cell of it, with column 6 used for
 * horizontal pieces and column 15 for vertical ones. The caller sets bVertical and then calls init
 * or init_license once; these set the sizes, build the layout and add the Canvas to CustomScroll.
 * The position is kept as an integer percent from 0 to 100 in imovpersent. Arrow clicks step it by
 * 5, dragging the thumb derives it from the pointer, and each change is clamped and passed to
 * PostionChangeEvent subscribers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Data;
using System.IO;

namespace fenvania
{
    public partial class myCustomScrollBar : System.Windows.Controls.UserControl
    {
        #region public
        /// <summary>
        /// 皮肤名称
        /// </summary>
        public string skinfolder;
        /// <summary>
        /// 资源
        /// </summary>
        public ResourceDictionary resource;
        /// <summary>
        /// Skin table loaded in loadresource; when it has columns it becomes the DataContext that
        /// every "Rows[r][c]" image binding reads.
        /// </summary>
        public DataTable DefaultSkinData = new DataTable();
        /// <summary>
        /// 是否垂直
        /// </summary>
        public bool bVertical;
        /// <summary>
        /// 滚动条总长
        /// </summary>
        private double _dbScrollbarLenth;

        /// <summary>
        /// These properties only read and write the backing fields. init and init_license overwrite
        /// all of them, so values set beforehand are lost. Values set afterwards only affect later
        /// position maths, and the vertical drawing if VerticalScrollInit is called again.
        /// </summary>
        public double _DBScrollbarLenth
        {
            get { return _dbScrollbarLenth; }
            set { _dbScrollbarLenth = value; }
        }
        /// <summary>
        /// 滚动条高度
        /// </summary>
        private double _dbScrollbarwide;

        public double _DBScrollbarwide
        {
            get { return _dbScrollbarwide; }
            set { _dbScrollbarwide = value; }
        }
        /// <summary>
        /// 滚动拖拽条的长度
        /// </summary>
        private double _dbdragbarlength;

        public double _DBDragBarLen
        {
            get { return _dbdragbarlength; }
            set { _dbdragbarlength = value; }
        }
        /// <summary>
        /// 拖拽条高度
        /// </summary>
        private double _dbDragbarHeight;

        public double _DBDragbarHeight
        {
            get { return _dbDragbarHeight; }
            set { _dbDragbarHeight = value; }
        }
        /// <summary>
        /// 方向箭头高度
        /// </summary>
        private double _dbArrowHeight;

        public double _DBArrowHeight
        {
            get { return _dbArrowHeight; }
            set { _dbArrowHeight = value; }
        }
        /// <summary>
        /// 方向箭头的宽度
        /// </summary>
        private double _dbArrowWidth;

        public double _DBArrowWidth
        {
            get { return _dbArrowWidth; }
            set { _dbArrowWidth = value; }
        }
        /// <summary>
        /// 滚动条拖拽条的弧线厚度
        /// </summary>
        private double _dbdragroundwide;
        /// <summary>
        /// 滚动条底的弧线厚度
        /// </summary>
        private double _dbbgroundwide;
        
        
        /// <summary>
        /// 滚动条底高度
        /// </summary>
        private double _dbScrollbgHeight;


        public static readonly DependencyProperty NormalBackgroundProperty;
        
        /// <summary>
        /// 设置定位
        /// </summary>
        private System.Windows.Point ptdown = new System.Windows.Point(0, 0);

        /// <summary>
        /// 设置定位
        /// </summary>
        private System.Windows.Point ptup = new System.Windows.Point(0, 0);

        /// <summary>
        /// 设置定位
        /// </summary>
        private System.Windows.Point ptmove = new System.Windows.Point(0, 0);

        /// <summary>
        /// 当前移动百分比
        /// </summary>
        int imovpersent;
        #endregion
        #region PostionChangeEvent
        /// <summary>
        /// scrollbar位置改变事件
        /// </summary>
        private event ScrollBarChanged _postionChangeEvent;

        /// <summary>
        /// Subscribers receive the clamped percent (0–100) from checkmovepersent after every arrow
        /// click and every drag move, even when the value has not changed.
        /// </summary>
        public event ScrollBarChanged PostionChangeEvent
        {
            add { _postionChangeEvent += value; }
            remove { _postionChangeEvent -= value; }
        }
        #endregion

        #region bool
        /// <summary>
        /// 是否点击滚动条
        /// </summary>
        bool bDraged;
        #endregion

        #region Scrollbar_APP
        /// <summary>
        /// 滚动条主界面
        /// </summary>
        public Canvas CustomScrollbar = new Canvas();
        /// <summary>
        /// 滚动条拖拽按键
        /// </summary>
        Canvas img_scroll_dragbar = new Canvas();
        #endregion

        #region init
        /// <summary>
        /// 初始化
        /// </summary>
        public myCustomScrollBar()
        {
            // Skin data and the resource dictionary are loaded here, before init builds any image,
            // so the bindings created later already have a DataContext.
            InitializeComponent();
            loadresource();

        }

        /// <summary>
        /// 皮肤设置
        /// </summary>
        public void init()
        {
            // Horizontal defaults. These give a track of 260 and a thumb of 96 with 13-wide
            // arrows, so the thumb can travel 260 − 96 − 13 − 13 = 138 units.
            _dbScrollbarLenth = 260;
            _dbdragbarlength = 96;
            _dbScrollbarwide = 16;
            _dbArrowHeight = 16;
            _dbArrowWidth = 13;
            _dbbgroundwide = 7;
            _dbdragroundwide = 4;
            _dbScrollbgHeight = 16;
            _dbDragbarHeight = 16;

            // The vertical branch overrides only the cross-axis sizes and arrow sizes, so length
            // and thumb length stay at 260 and 96. bVertical must be set before this call, because
            // it picks both the sizes and the layout.
            if (bVertical)
            {
                _dbDragbarHeight = 8;
                _dbArrowHeight = 13;
                _dbArrowWidth = 16;
                _dbbgroundwide = 5;
                _dbdragroundwide = 3;
                _dbScrollbgHeight = 13;
                VerticalInit();
            }
            else
            {
                HorizontalInit();
            }
            // The Canvas is added to the XAML container on every call. A WPF element can have only
            // one parent, so init and init_license are each meant to run once per instance.
            CustomScroll.Children.Add(CustomScrollbar);
        }

        /// <summary>
        /// license page data
        /// </summary>
        public void init_license()
        {
            // Same as init but shorter. With 174 and 64 and 13-wide arrows, the thumb travel is
            // 174 − 64 − 26 = 84 units.
            _dbScrollbarLenth = 174;
            _dbdragbarlength = 64;
            _dbScrollbarwide = 16;
            _dbArrowHeight = 16;
            _dbArrowWidth = 13;
            _dbbgroundwide = 7;
            _dbdragroundwide = 4;
            _dbScrollbgHeight = 16;
            _dbDragbarHeight = 16;

            if (bVertical)
            {
                _dbDragbarHeight = 8;
                _dbArrowHeight = 13;
                _dbArrowWidth = 16;
                _dbbgroundwide = 5;
                _dbdragroundwide = 3;
                _dbScrollbgHeight = 13;
                VerticalInit();
            }
            else
            {
                HorizontalInit();
            }
            CustomScroll.Children.Add(CustomScrollbar);
        }
        /// <summary>
        /// 设置皮肤图片
        /// </summary>
        /// <param name="img"></param>
        /// <param name="strt"></param>
        /// <param name="dbHeight"></param>
        /// <param name="dbwidth"></param>
        /// <param name="ileft"></param>
        /// <param name="itop"></param>
        /// <param name="strpath"></param>
        void initimage(Image img, System.Windows.Media.Stretch strt, double dbHeight, double dbwidth, double ileft, double itop, string strpath)
        {
            // Binds Image.Source to a skin-table cell, then sets stretch, size and an offset given
            // as left and top margins. The parameter order is height first, then width.
            if (img != null)
            {
                this.SetImgBinding(strpath, img);
            }
            img.Stretch = strt;
            img.Height = dbHeight;
            img.Width = dbwidth;
            img.Margin = new Thickness(ileft, itop, 0, 0);           
        }
        /// <summary>
        /// 如果是水平滚动条
        /// </summary>
        void HorizontalInit()
        {
            CustomScrollbar.Width = _dbScrollbarLenth;
            CustomScrollbar.Height = _dbScrollbarwide;
            #region 统一设置
            // A single MouseMove on the whole Canvas drives dragging, so the thumb follows the
            // pointer anywhere over the bar, not only over the thumb itself.
            CustomScrollbar.MouseMove += new MouseEventHandler(scroll_MouseMove);
            #endregion
            #region 右方向按键
            ThreePicButton img_scroll_right = new ThreePicButton();
            img_scroll_right.Click += new RoutedEventHandler(img_right_Click);
            // The right arrow sits flush with the far end: 260 − 13 = 247 with the defaults.
            img_scroll_right.Margin = new Thickness(_dbScrollbarLenth - _dbArrowWidth, 0, 0, 0);
            this.SetThreePicBtnBinding(img_scroll_right, @"Rows[4][6]", @"Rows[5][6]", @"Rows[3][6]");
            img_scroll_right.Height = _dbArrowHeight;
            img_scroll_right.Width = _dbArrowWidth;
            CustomScrollbar.Children.Add(img_scroll_right);
            #endregion
            #region 左方向按键
            ThreePicButton img_scroll_left = new ThreePicButton();
            img_scroll_left.Click += new RoutedEventHandler(img_left_Click);
            img_scroll_left.Margin = new Thickness(0, 0, 0, 0);
            SetThreePicBtnBinding(img_scroll_left, @"Rows[1][6]", @"Rows[2][6]", @"Rows[0][6]");
            img_scroll_left.Height = _dbArrowHeight;
            img_scroll_left.Width = _dbArrowWidth;
            CustomScrollbar.Children.Add(img_scroll_left);
            #endregion
            #region 滚动条滚动面板
            //背景左边
            double marginsetting = (_dbScrollbarwide - _dbScrollbgHeight) / 2;
            // marginsetting centres the track across the bar. Horizontally it is (16 − 16) / 2 =
            // 0; in the vertical layout it is (16 − 13) / 2 = 1.5.
            Image his_left = new Image();
            initimage(his_left, System.Windows.Media.Stretch.Uniform, _dbScrollbgHeight, _dbbgroundwide,_dbArrowWidth, marginsetting, @"Rows[6][6]");
            CustomScrollbar.Children.Add(his_left);
            //背景中间
            Image his_center = new Image();
            // The middle track piece fills the gap between the arrows and the two end caps. With
            // the defaults its width is 260 − 26 − 14 = 220, starting at 13 + 7 = 20, and the
            // right cap then starts at 240.
            initimage(his_center, System.Windows.Media.Stretch.Fill, _dbScrollbgHeight, _dbScrollbarLenth - 2 * _dbArrowWidth - 2 * _dbbgroundwide, _dbArrowWidth + _dbbgroundwide, marginsetting, @"Rows[8][6]");
            CustomScrollbar.Children.Add(his_center);
            //背景右边
            Image his_right = new Image();
            initimage(his_right, System.Windows.Media.Stretch.Uniform, _dbScrollbgHeight, _dbbgroundwide, _dbScrollbarLenth - _dbArrowWidth - _dbbgroundwide, marginsetting, @"Rows[10][6]");
            CustomScrollbar.Children.Add(his_right);
            #endregion
            #region 滚动条拖拽按键面板
            // img_scroll_dragbar is a single field shared by both layouts, so its handlers are
            // added on each build call. Only the horizontal layout cancels a drag when the pointer
            // leaves the thumb.
            img_scroll_dragbar.Height = _dbDragbarHeight;
            img_scroll_dragbar.Width = _dbdragbarlength;
            img_scroll_dragbar.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(img_scroll_PreviewMouseLeftButtonUp);
            img_scroll_dragbar.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(img_scroll_PreviewMouseLeftButtonDown);
            img_scroll_dragbar.MouseLeave += new MouseEventHandler(img_scroll_dragbar_MouseLeave);
            // Initial thumb position is right after the left arrow, which matches imovpersent
            // starting at 0.
            img_scroll_dragbar.Margin = new Thickness(_dbArrowWidth, 0, 0, 0);

            //拖拽按键左边
            Image img_scroll_dragbar_left = new Image();
            initimage(img_scroll_dragbar_left, System.Windows.Media.Stretch.Uniform, _dbDragbarHeight, _dbdragroundwide, 0, 0, @"Rows[7][6]");
            img_scroll_dragbar.Children.Add(img_scroll_dragbar_left);
            //拖拽按键中间
            Image img_scroll_dragbar_center = new Image();
            initimage(img_scroll_dragbar_center, System.Windows.Media.Stretch.Fill, _dbDragbarHeight, _dbdragbarlength - 2 * _dbdragroundwide, _dbdragroundwide, 0, @"Rows[9][6]");
            img_scroll_dragbar.Children.Add(img_scroll_dragbar_center);
            //拖拽按键右边
            Image img_scroll_dragbar_right = new Image();
            // The thumb's middle piece is 96 − 8 = 88 wide. The right cap is placed at 96 − 4 =
            // 92, truncated to int.
            initimage(img_scroll_dragbar_right, System.Windows.Media.Stretch.Uniform, _dbDragbarHeight, _dbdragroundwide,(int) (_dbdragbarlength - _dbdragroundwide),0, @"Rows[11][6]");
            img_scroll_dragbar.Children.Add(img_scroll_dragbar_right);
            CustomScrollbar.Children.Add(img_scroll_dragbar);
            #endregion
        }
        /// <summary>
        /// 设置滚动条为垂直
        /// </summary>
        void VerticalInit()
        {
            // Mirrors HorizontalInit with the axes swapped: the bar length becomes the Canvas
            // height, and arrows and thumb are offset along the top margin.
            CustomScrollbar.Height = _dbScrollbarLenth;
            CustomScrollbar.Width = _dbScrollbarwide;
            #region 统一设置
            CustomScrollbar.MouseMove += new MouseEventHandler(scroll_MouseMove);
            #endregion
            #region 右方向按键
            ThreePicButton img_arrow_right = new ThreePicButton();
            img_arrow_right.Click += new RoutedEventHandler(img_right_Click);
            // The "right" arrow is the bottom arrow here. It reuses img_right_Click, so it
            // increases the percent, and with the vertical arrow height of 13 it sits at 260 − 13
            // = 247.
            img_arrow_right.Margin = new Thickness(0, _dbScrollbarLenth - _dbArrowHeight, 0, 0);
            this.SetThreePicBtnBinding(img_arrow_right, @"Rows[3][15]", @"Rows[4][15]", @"Rows[1][15]");
            img_arrow_right.Height = _dbArrowHeight;
            img_arrow_right.Width = _dbArrowWidth;
            CustomScrollbar.Children.Add(img_arrow_right);
            #endregion
            #region 左方向按键
            ThreePicButton img_arrow_left = new ThreePicButton ();
            img_arrow_left.Click += new RoutedEventHandler(img_left_Click);
            img_arrow_left.Margin = new Thickness(0, 0, 0, 0);
            SetThreePicBtnBinding(img_arrow_left, @"Rows[2][15]",@"Rows[5][15]", @"Rows[0][15]");
            img_arrow_left.Height = _dbArrowHeight;
            img_arrow_left.Width = _dbArrowWidth;
            CustomScrollbar.Children.Add(img_arrow_left);
            #endregion
            #region 滚动条底纹面板
            //背景上边
            double marginsetting = (_dbScrollbarwide - _dbScrollbgHeight) / 2;
            Image scrollbar_back1 = new Image();
            // Height and width are swapped compared with the horizontal calls. The end caps are 5
            // tall and 13 wide, offset 1.5 from the left to centre them in the 16-wide bar.
            initimage(scrollbar_back1, System.Windows.Media.Stretch.Uniform, _dbbgroundwide, _dbScrollbgHeight, marginsetting, _dbArrowHeight, @"Rows[12][15]");
            CustomScrollbar.Children.Add(scrollbar_back1);
            //背景中间
            Image scrollbar_back2 = new Image();
            // The middle track height is 260 − 2·13 − 2·5 = 224, starting at 13 + 5 = 18.
            initimage(scrollbar_back2, System.Windows.Media.Stretch.Fill, _dbScrollbarLenth - 2 * _dbArrowHeight - 2 * _dbbgroundwide, _dbScrollbgHeight, marginsetting, _dbArrowHeight + _dbbgroundwide, @"Rows[14][15]");
            CustomScrollbar.Children.Add(scrollbar_back2);
            //背景下边
            Image scrollbar_back3 = new Image();
            initimage(scrollbar_back3, System.Windows.Media.Stretch.Uniform, _dbbgroundwide, _dbScrollbgHeight, marginsetting, _dbScrollbarLenth - _dbArrowHeight - _dbbgroundwide, @"Rows[16][15]");
            CustomScrollbar.Children.Add(scrollbar_back3);
            #endregion
            #region 滚动条拖拽按键面板
            img_scroll_dragbar.Height = _dbdragbarlength;
            img_scroll_dragbar.Width = _dbDragbarHeight;
            img_scroll_dragbar.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(img_scroll_PreviewMouseLeftButtonUp);
            img_scroll_dragbar.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(img_scroll_PreviewMouseLeftButtonDown);
            // VerticalInit is only called from the vertical branch of init or init_license, so the
            // first branch is the one that runs from those paths.
            if (bVertical)
            {
                // Centres the 8-wide thumb in the track: (13 − 8) / 2 + 1.5 = 4 from the left, and
                // 18 from the top, just past the top cap.
                img_scroll_dragbar.Margin = new Thickness(((_dbScrollbgHeight - _dbDragbarHeight) / 2 + marginsetting), _dbArrowHeight + _dbbgroundwide, 0, 0);
            }
            else
            {
                img_scroll_dragbar.Margin = new Thickness(0, _dbArrowHeight, 0, 0);
            }
            //拖拽按键上边
            Image img_scroll_dragbar_v1 = new Image();
            initimage(img_scroll_dragbar_v1, System.Windows.Media.Stretch.Uniform, _dbdragroundwide, _dbDragbarHeight, 0, 0, @"Rows[6][15]");
            img_scroll_dragbar.Children.Add(img_scroll_dragbar_v1);
            //拖拽按键中间
            Image img_scroll_dragbar_v2 = new Image();
            initimage(img_scroll_dragbar_v2, System.Windows.Media.Stretch.Fill,_dbdragbarlength - 2 * _dbdragroundwide, _dbDragbarHeight, 0, _dbdragroundwide, @"Rows[8][15]");
            img_scroll_dragbar.Children.Add(img_scroll_dragbar_v2);
            //拖拽按键下边
            Image img_scroll_dragbar_v3 = new Image();
            initimage(img_scroll_dragbar_v3, System.Windows.Media.Stretch.Fill, _dbdragroundwide, _dbDragbarHeight, 0, _dbdragbarlength - _dbdragroundwide, @"Rows[10][15]");
            img_scroll_dragbar.Children.Add(img_scroll_dragbar_v3);
            CustomScrollbar.Children.Add(img_scroll_dragbar);
            #endregion
        }

        /// <summary>
        /// Rebuilds the vertical drawing from the current field values and does not touch
        /// CustomScroll. It adds no MouseMove or thumb mouse handlers, so it relies on a previous
        /// init having hooked them to the same Canvas and thumb objects.
        /// </summary>
        public void VerticalScrollInit()
        {
            // Clears the old pieces first so repeated calls replace the drawing instead of
            // stacking new images on top of it.
            CustomScrollbar.Children.Clear();
            CustomScrollbar.Height = _dbScrollbarLenth;
            CustomScrollbar.Width = _dbScrollbarwide;
            #region 右方向按键
            ThreePicButton img_arrow_right = new ThreePicButton();
            img_arrow_right.Click += new RoutedEventHandler(img_right_Click);
            img_arrow_right.Margin = new Thickness(0, _dbScrollbarLenth - _dbArrowHeight, 0, 0);
            this.SetThreePicBtnBinding(img_arrow_right, @"Rows[3][15]", @"Rows[4][15]", @"Rows[1][15]");
            img_arrow_right.Height = _dbArrowHeight;
            img_arrow_right.Width = _dbArrowWidth;
            CustomScrollbar.Children.Add(img_arrow_right);
            #endregion
            #region 左方向按键
            ThreePicButton img_arrow_left = new ThreePicButton();
            img_arrow_left.Click += new RoutedEventHandler(img_left_Click);
            img_arrow_left.Margin = new Thickness(0, 0, 0, 0);
            SetThreePicBtnBinding(img_arrow_left, @"Rows[2][15]", @"Rows[5][15]", @"Rows[0][15]");
            img_arrow_left.Height = _dbArrowHeight;
            img_arrow_left.Width = _dbArrowWidth;
            CustomScrollbar.Children.Add(img_arrow_left);
            #endregion
            #region 滚动条底纹面板
            //背景上边
            double marginsetting = (_dbScrollbarwide - _dbScrollbgHeight) / 2;
            Image scrollbar_back1 = new Image();
            initimage(scrollbar_back1, System.Windows.Media.Stretch.Uniform, _dbbgroundwide, _dbScrollbgHeight, marginsetting, _dbArrowHeight, @"Rows[12][15]");
            CustomScrollbar.Children.Add(scrollbar_back1);
            //背景中间
            Image scrollbar_back2 = new Image();
            initimage(scrollbar_back2, System.Windows.Media.Stretch.Fill, _dbScrollbarLenth - 2 * _dbArrowHeight - 2 * _dbbgroundwide, _dbScrollbgHeight, marginsetting, _dbArrowHeight + _dbbgroundwide, @"Rows[14][15]");
            CustomScrollbar.Children.Add(scrollbar_back2);
            //背景下边
            Image scrollbar_back3 = new Image();
            initimage(scrollbar_back3, System.Windows.Media.Stretch.Uniform, _dbbgroundwide, _dbScrollbgHeight, marginsetting, _dbScrollbarLenth - _dbArrowHeight - _dbbgroundwide, @"Rows[16][15]");
            CustomScrollbar.Children.Add(scrollbar_back3);
            #endregion
            #region 滚动条拖拽按键面板
            img_scroll_dragbar.Height = _dbdragbarlength;
            img_scroll_dragbar.Width = _dbDragbarHeight;
            if (bVertical)
            {
                img_scroll_dragbar.Margin = new Thickness(((_dbScrollbgHeight - _dbDragbarHeight) / 2 + marginsetting), _dbArrowHeight + _dbbgroundwide, 0, 0);
            }
            else
            {
                img_scroll_dragbar.Margin = new Thickness(0, _dbArrowHeight, 0, 0);
            }
            // The thumb Canvas is reused, so its old cap and middle images are removed before the
            // new ones are added.
            img_scroll_dragbar.Children.Clear();
            //拖拽按键上边
            Image img_scroll_dragbar_v1 = new Image();
            initimage(img_scroll_dragbar_v1, System.Windows.Media.Stretch.Uniform, _dbdragroundwide, _dbDragbarHeight, 0, 0, @"Rows[6][15]");
            img_scroll_dragbar.Children.Add(img_scroll_dragbar_v1);
            //拖拽按键中间
            Image img_scroll_dragbar_v2 = new Image();
            initimage(img_scroll_dragbar_v2, System.Windows.Media.Stretch.Fill, _dbdragbarlength - 2 * _dbdragroundwide, _dbDragbarHeight, 0, _dbdragroundwide, @"Rows[8][15]");
            img_scroll_dragbar.Children.Add(img_scroll_dragbar_v2);
            //拖拽按键下边
            Image img_scroll_dragbar_v3 = new Image();
            initimage(img_scroll_dragbar_v3, System.Windows.Media.Stretch.Fill, _dbdragroundwide, _dbDragbarHeight, 0, _dbdragbarlength - _dbdragroundwide, @"Rows[10][15]");
            img_scroll_dragbar.Children.Add(img_scroll_dragbar_v3);
            CustomScrollbar.Children.Add(img_scroll_dragbar);
            #endregion
        }
        #endregion 

        #region Operate
        /// <summary>
        /// 鼠标滑起时触发的函数
        /// </summary>
        void Window1_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            bDraged = false;
        }
        /// <summary>
        /// 取消拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void img_scroll_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button over the thumb ends a drag. No mouse capture is taken, so a
            // release elsewhere is only seen here or through MouseLeave.
            bDraged = false;
        }
        /// <summary>
        /// 当鼠标离开图片时，触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void img_scroll_dragbar_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hooked only in the horizontal layout. Moving off the thumb stops the drag, so a fast
            // pointer that outruns the thumb ends dragging there.
            bDraged = false;
        }
        /// <summary>
        /// 当鼠标滑下时触发时进行拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void img_scroll_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starts a drag; from now on scroll_MouseMove repositions the thumb until one of the
            // reset handlers clears bDraged.
            bDraged = true;
        }
        /// <summary>
        /// 检测移动值范围
        /// </summary>
        void checkmovepersent()
        {
            // Clamps to 0–100, then always raises the event, even when the value did not change.
            // Clicking the left arrow at 0 still notifies subscribers with 0.
            if (imovpersent < 0)
            {
                imovpersent = 0;
            }
            if (imovpersent > 100)
            {
                imovpersent = 100;
            }
            // Copies the delegate to a local before the null check, so the check and the call use
            // the same subscriber list.
            ScrollBarChanged handler = this._postionChangeEvent;
            if (handler != null)
            {
                handler(imovpersent);
            }
        }
        /// <summary>
        /// 向左移动scrollbar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void img_left_Click(object sender, RoutedEventArgs e)
        {
            if (bDraged)
            {
                bDraged = false;
            }
            // Steps by 5 percent and clamps before moving the thumb. From 3 this gives −2, clamped
            // to 0, so the thumb never gets a negative offset.
            imovpersent -= 5;
            checkmovepersent();
            movebypencent(imovpersent);
        }
        /// <summary>
        /// 向右移动scrollbar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void img_right_Click(object sender, RoutedEventArgs e)
        {
            if (bDraged)
            {
                bDraged = false;
            }
            imovpersent += 5;
            checkmovepersent();
            movebypencent(imovpersent);
        }
        /// <summary>
        /// scrollbar水平起点
        /// </summary>
        /// <returns></returns>
        int iMoveDistance()
        {
            // Thumb travel in pixels: bar length minus thumb length minus two arrow widths. Both
            // orientations use _dbArrowWidth, which is 13 horizontally (260 − 96 − 26 = 138) and
            // 16 vertically (260 − 96 − 32 = 132).
            return (int)(_dbScrollbarLenth - _dbdragbarlength - _dbArrowWidth - _dbArrowWidth);
        }

        void movebypencent(int ipensent)
        {
            // Integer maths: at 50 % horizontally this is 13 + 138 · 50 / 100 = 13 + 69 = 82. At
            // 100 % it is 13 + 138 = 151, the last position before the right arrow.
            int imove = (int)_dbArrowWidth + iMoveDistance() * ipensent / 100;
            if (bVertical)
            {
                // The cross-axis offset (16 − 13) / 2 + (13 − 8) / 2 = 4 matches the vertical
                // start position set in VerticalInit.
                img_scroll_dragbar.Margin = new Thickness((_dbScrollbarwide - _dbScrollbgHeight) / 2 + (_dbScrollbgHeight - _dbDragbarHeight) / 2, imove, _dbDragbarHeight, imove + _dbdragbarlength);
            }
            else
            {
                img_scroll_dragbar.Margin = new Thickness(imove, 0, imove + _dbdragbarlength, _dbDragbarHeight);
            }
        }
        /// <summary>
        /// 检测滚动条移动值是否合法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void scroll_MouseMove(object sender, MouseEventArgs e)
        {
            // Runs only while a drag is active. The pointer position is taken relative to the
            // whole bar, and the thumb is centred on it by subtracting half the thumb length.
            if (bDraged)
            {
                double imargin = 0;
                if (bVertical)
                {
                    // In the vertical layout the Y coordinate is the scroll axis; in the
                    // horizontal layout it is X.
                    Point p = e.GetPosition(CustomScrollbar);
                    imargin = p.Y - _dbdragbarlength / 2;
                }
                else
                {
                    imargin = e.GetPosition(CustomScrollbar).X - _dbdragbarlength / 2;
                }
                // Converts the pointer offset to a percentage before the offset itself is clamped,
                // using integer truncation. Default horizontal with the pointer at X 150: imargin
                // = 150 - 48 = 102, and (102 - 13) * 100 / 138 = 64.
                imovpersent = (int)(((imargin - _dbArrowWidth) * 100) / (iMoveDistance()));
                checkmovepersent();
                // Limits the thumb's leading edge to the travel range. With the defaults this is
                // 13 to 13 + 138 = 151, so a pointer at X 250 (imargin 202) is held at 151.
                int imovelenth = iMoveDistance() + (int)_dbArrowWidth;
                if (imargin > imovelenth)
                {
                    imargin = imovelenth;
                }
                if (imargin < _dbArrowWidth)
                {
                    imargin = _dbArrowWidth;
                }
                // These margins use the same cross-axis centring as movebypencent. Horizontally
                // the top offset is (16 − 16) / 2 = 0.
                if (bVertical)
                {
                    img_scroll_dragbar.Margin = new Thickness(((_dbScrollbarwide - _dbScrollbgHeight) / 2 + (_dbScrollbgHeight - _dbDragbarHeight) / 2), imargin, _dbScrollbgHeight, imargin + _dbdragbarlength);
                }
                else
                {
                    img_scroll_dragbar.Margin = new Thickness(imargin, ((_dbScrollbgHeight - _dbDragbarHeight) / 2), imargin + _dbdragbarlength, _dbScrollbgHeight);
                }
            }
        }
        #endregion

        #region  Load Image form  skinpath
        private void loadresource()
        {
            // The skin folder is the same relative default whether or not the table loads. It is
            // joined with CommonStringPath.commonpath to find Dictionary.xaml.
            skinfolder = @"skin\default\";
            DefaultSkinData = GetSkin.GetDefaultSkin();
            // Only a non-null table with at least one column becomes the DataContext. Otherwise
            // the "Rows[r][c]" bindings have no source and resolve to nothing.
            if (DefaultSkinData != null && DefaultSkinData.Columns.Count != 0)
            {
                this.DataContext = DefaultSkinData;
                skinfolder = @"skin\default\";
            }
            //皮肤文件
            string tempname = CommonStringPath.commonpath + skinfolder + "Dictionary.xaml";
            // UriKind.Absolute requires commonpath plus the folder to form an absolute path;
            // otherwise the Uri constructor throws UriFormatException.
            System.Uri myuri = new System.Uri(tempname, System.UriKind.Absolute);
            resource = new ResourceDictionary();
            resource.Source = myuri;
            this.Resources = resource;
        }
        /// <summary>
        /// 设置背景图片
        /// </summary>
        /// <param name="Path"></param>
        /// <param name="image"></param>
        void SetImgBinding(string Path, Image image)
        {
            // The path is resolved against the inherited DataContext. "Rows[4][6]" reads row 4,
            // column 6 of the skin DataTable.
            Binding bg = new Binding(Path);
            image.SetBinding(Image.SourceProperty, bg);
        }
        /// <summary>
        /// 设置threepicbutton的图片
        /// </summary>
        /// <param name="threepicbtn"></param>
        /// <param name="normal_path"></param>
        /// <param name="mouseover_path"></param>
        /// <param name="pressed_path"></param>
        void SetThreePicBtnBinding(ThreePicButton threepicbtn, string normal_path, string mouseover_path, string pressed_path)
        {
            // Each of the three button states gets its own ImageBrush whose ImageSource is bound
            // to a table cell. BindingOperations.SetBinding is used because a brush is not a
            // FrameworkElement and has no SetBinding method.
            ImageBrush normal_img = new ImageBrush();
            threepicbtn.NormalBackground = normal_img;
            Binding bg = new Binding(normal_path);
            BindingOperations.SetBinding(threepicbtn.NormalBackground, ImageBrush.ImageSourceProperty, bg);

            ImageBrush mouseover_img = new ImageBrush();
            threepicbtn.MouseOverBackground = mouseover_img;
            Binding mobg = new Binding(mouseover_path);
            BindingOperations.SetBinding(threepicbtn.MouseOverBackground, ImageBrush.ImageSourceProperty, mobg);

            ImageBrush pressed_img = new ImageBrush();
            threepicbtn.PressedBackground = pressed_img;
            Binding presbg = new Binding(pressed_path);
            BindingOperations.SetBinding(threepicbtn.PressedBackground, ImageBrush.ImageSourceProperty, presbg);
        }
        #endregion
    }
}
