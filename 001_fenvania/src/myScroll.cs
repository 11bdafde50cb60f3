/*
 * Provides a hand-drawn vertical scroller for WPF. The constructor stacks the given elements in a
 * clipped grid, optionally headed by a newplaylist2 button, and builds a 22-pixel bar of images
 * beside them. Content scrolls by changing the StackPanel top margin. MoveBar redraws the bar from
 * that margin using the ratio ScrollLength / TrueStackLength, and OnPanelSizeChange recomputes the
 * thumb whenever the content height changes. Arrow buttons, track clicks and keys make one step
 * immediately, then attach Time_Tick to an always-running 200 ms timer to repeat it until release.
 * UnitMove holds the active step code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Collections;
using System.Collections.Generic;

namespace fenvania
{
    /// <summary>
    /// Custom UserControl
    /// </summary>
    public partial class myScroll : UserControl
    {
        /// <summary>
        /// Grid from the markup (ScrollViewerForGrid) that clips the content; StackPanel is placed
        /// in column 0 and the bar canvas in column 1.
        /// </summary>
        private Grid ScrollViewerGrid;
        /// <summary>
        /// Ticks from construction on; repeating happens only while Time_Tick is attached to its
        /// Tick event, so starting or stopping a repeat means adding or removing that handler.
        /// </summary>
        private DispatcherTimer UpdateTimer;
        /// <summary>
        /// Arrow button or track image that started a mouse repeat; Time_Tick tests the pointer
        /// against it and re-captures the mouse on it.
        /// </summary>
        private Image CurrentImage;
 
        /// <summary>
        /// Thickness is a struct returned by a property, so Top cannot be set on StackPanel.Margin
        /// in place; the margin is copied here, changed and assigned back.
        /// </summary>
        private Thickness NewMargin;
        /// <summary>
        /// Code of the active step, 0 when idle; its values match PageUp through KeyDownLength and
        /// the case labels in Time_Tick. Every starter requires it to be 0, so a new press or key
        /// does nothing while a step is active.
        /// </summary>
        private int UnitMove;
        private int CountPage;
        /// <summary>
        /// True while a mouse-driven repeat (arrow or track) holds Time_Tick; the key-up handlers
        /// leave the repeat alone while it is set.
        /// </summary>
        private bool IsAttachFunction; //Đ?nh km cuốn
        /// <summary>
        /// Thumb drag in progress: set on a press on ScrollBar2 and cleared on its release.
        /// </summary>
        private bool IsDragging;
        /// <summary>
        /// Content drag in progress: set by a press left of the bar column, cleared on release or
        /// when the pointer leaves the grid.
        /// </summary>
        private bool IsDragging_scrollview;
        /// <summary>
        /// Measured height of StackPanel, updated only while it is taller than PanelHeight and 0
        /// until then; it is the denominator of every content-to-bar conversion.
        /// </summary>
        private double TrueStackLength;

        /// <summary>
        /// Subscribers of clickEvent, invoked when the optional newplaylist2 button reports a
        /// click.
        /// </summary>
        AddNewPlyDelegate2 ac;
        public event AddNewPlyDelegate2 clickEvent
        {
            add { ac += value; }
            remove { ac -= value; }
        }

        /// <summary>
        /// Public flag: true while the pointer is on or pressing an arrow button or the thumb, or
        /// pressing the track; cleared on leave or release.
        /// </summary>
        public bool b_scroll_click = false;


        /// <summary>
        /// Keys used by index in DrawScrollBar: 0-2 up button, 3-5 down button, 6-8 thumb top, body
        /// and bottom, and 9-11 track top, body and bottom.
        /// </summary>
        private static readonly string[] ScrollImages = {
											"Rows[2][15]","Rows[0][15]","Rows[5][15]",
											"Rows[3][15]","Rows[1][15]","Rows[4][15]",
											 "Rows[6][15]", "Rows[8][15]", "Rows[10][15]","Rows[12][15]",
                                            "Rows[14][15]","Rows[16][15]"
										};




        /// <summary>
        /// Its width of 22 matches the PanelWidth - 22 test that tells a content drag from a press
        /// on the bar.
        /// </summary>
        Canvas ScrollBarCanvas = new Canvas();//Canvas d? p khc lên các canvas khc
        StackPanel StackPanel = new StackPanel();//Panel d? g?n các uch? tu?ng tác v?i scrollview
        Image UpButton = new Image();//Button lên
        Image DownButton = new Image();//Button xu?ng

        /// <summary>
        /// ScrollBack1 and ScrollBack3 are the 5-pixel track caps and ScrollBack2 the full track
        /// body; ScrollBack2Up and ScrollBack2Down lie over it above and below the thumb as
        /// page-click targets; ScrollBar1 to ScrollBar3 form the thumb.
        /// </summary>
        Image ScrollBack1 = new Image();//N?n c?a t?ng l?p
        Image ScrollBack2Up = new Image();
        Image ScrollBack2 = new Image();
        Image ScrollBack2Down = new Image();
        Image ScrollBack3 = new Image();
        Image ScrollBar1 = new Image();
        Image ScrollBar2 = new Image();
        Image ScrollBar3 = new Image();

        /// <summary>
        /// Three keys each: index 0 at rest and on leave, 1 while pressed and repeating, 2 on hover
        /// and after release.
        /// </summary>
        List<string> UpButtonSource = new List<string>();
        List<string> DownButtonSource = new List<string>();

        /// <summary>
        /// Pixels per arrow or arrow-key step; a wheel event moves three times this.
        /// </summary>
        private double Movement = 10;

        /// <summary>
        /// Canvas offset of the track top. Bar positions from MoveBar are relative to the track and
        /// get this added when placed.
        /// </summary>
        private double ScrollTop = 21;//V? trí thanh kéo
        /// <summary>
        /// Thumb offset inside the track, kept in [0, ScrollLength - BlockLength] by MoveBar.
        /// </summary>
        private double BlockTop = 30;
        /// <summary>
        /// Thumb length, ScrollLength * PanelHeight / TrueStackLength, so the thumb is to the track
        /// what the view is to the content.
        /// </summary>
        public double BlockLength = 40;

        //CAc hing d?nh km cuốn
        private int PageUp = 1;
        /// <summary>
        /// Step codes stored in UnitMove, with PageUp = 1 above: 1-2 track paging, 3-4 arrow
        /// buttons, 5-8 keys.
        /// </summary>
        private int PageDown = 2;
        private int ClickUp = 3;
        private int ClickDown = 4;
        private int MaxCount = 5;
        private int KeyPageUp = 5;
        private int KeyPageDown = 6;
        private int KeyUpLength = 7;
        private int KeyDownLength = 8;
        /// <summary>
        /// The track spans canvas Y from ScrollTop to ScrollTop + ScrollLength.
        /// </summary>
        private double ScrollLength;//Chi?u cao dung d? kéo c?a thanh tru?t
        private Point MouseStart;//Điểm bắt đầu click chuột
        private Point ButtonStart;//Điểm đặt của nút kéo ban đầu
        /// <summary>
        /// Viewport size from the constructor; content taller than PanelHeight turns the bar on.
        /// </summary>
        private double PanelHeight;
        private double PanelWidth;
        private double newplaylist2_width = 0;
        /// <summary>
        /// Elements from the constructor list in their order, without the newplaylist2 button.
        /// </summary>
        public ArrayList m_list = new ArrayList();

        /// <summary>
        /// The control constructor
        /// </summary>
        public myScroll(List<UIElement> list, double scrolllength, double Height, double Width,bool b_addnewply)
        {
            // Runs first so the markup elements exist before they are sized below.
            InitializeComponent();
            ScrollLength = scrolllength;
            PanelHeight = Height;
            PanelWidth = Width;
            ScrollViewerCanvas.Width = PanelWidth;
            ScrollViewerCanvas.Height = PanelHeight;
            uc_myscroll.Width = PanelWidth;
            uc_myscroll.Height = PanelHeight;
            ScrollViewerForGrid.Width = PanelWidth;
            ScrollViewerForGrid.Height = PanelHeight;

            FocusVisualStyle = new Style();//X?a dóng vi?n m?c d?nh c?a k?t canvas



            ScrollViewerGrid = ScrollViewerForGrid;
            ScrollViewerGrid.Height = PanelHeight;
            ScrollViewerGrid.Width = PanelWidth;
            ScrollViewerGrid.Background = Brushes.Transparent;
            ScrollViewerGrid.ClipToBounds = true;//Can gilc?a s? sao cho ko hi?n th? ph?n ph?n
            
            ScrollBarCanvas.Height = PanelHeight;
            ScrollBarCanvas.Width = 22;

            // Leaves 28 pixels beside the content for the 22-pixel bar column.
            StackPanel.Width = PanelWidth - 28;
            // Every change of the content height runs OnPanelSizeChange, the only place that turns
            // the bar on or off.
            StackPanel.SizeChanged += new SizeChangedEventHandler(OnPanelSizeChange);
            StackPanel.FocusVisualStyle = null;
            StackPanel.Focusable = true;
            ScrollViewerGrid.Children.Add(StackPanel);
            Grid.SetColumn(StackPanel, 0);
            ScrollViewerGrid.Children.Add(ScrollBarCanvas);
            Grid.SetColumn(ScrollBarCanvas, 1);

            // The optional button is 39 pixels narrower than the control and sits above the listed
            // elements; its click is relayed through Addbt_clickEvent.
            newplaylist2_width = Width - 39;
            if (b_addnewply)
            {
                newplaylist2 addbt = new newplaylist2(newplaylist2_width);
                addbt.clickEvent += new NewPlyDelegate2(Addbt_clickEvent);
                StackPanel.Children.Add(addbt);
            }
            // Each element is both shown and recorded in m_list.
            for (int i = 0; i < list.Count; i++)
            {
                StackPanel.Children.Add(list[i]);
                m_list.Add(list[i]);
            }

            
            // Builds the bar images; the thumb and page targets start hidden until
            // OnPanelSizeChange shows them.
            DrawScrollBar();//V?nh mang thanh km cuốn

            //??nh th? cuốn
            UpdateTimer = new DispatcherTimer();
            // Time between repeated steps; the timer ticks with no handler until a step attaches
            // Time_Tick.
            UpdateTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            UpdateTimer.Start();
        }

        /// <summary>
        /// Relays the newplaylist2 click to this control's clickEvent subscribers.
        /// </summary>
        private void Addbt_clickEvent()
        {
            ac();
        }
        /// <summary>
        /// Cập nhật trạng thái khi Stackpanel thay đổi kích thước
        /// </summary>
        private void OnPanelSizeChange(object sender, SizeChangedEventArgs e)
        {
            // NewSize.Height is the full content height, not the clipped view.
            Size Size = e.NewSize;
            if (Size.Height > PanelHeight)
            {

                UpButton.Visibility = Visibility.Visible;
                UpButton.IsEnabled = true;
                UpButton.Opacity = 1;

                DownButton.Visibility = Visibility.Visible;
                DownButton.IsEnabled = true;
                DownButton.Opacity = 1;

                ScrollBar1.Visibility = Visibility.Visible;
                ScrollBar2.Visibility = Visibility.Visible;
                ScrollBar3.Visibility = Visibility.Visible;

                ScrollBack1.Visibility = Visibility.Visible;
                ScrollBack1.IsEnabled = true;
                ScrollBack1.Opacity = 1;

                ScrollBack2Up.Visibility = Visibility.Visible;
                ScrollBack2Down.Visibility = Visibility.Visible;

                ScrollBack3.Visibility = Visibility.Visible;
                ScrollBack3.IsEnabled = true;
                ScrollBack3.Opacity = 1;

                ScrollBack2.Visibility = Visibility.Visible;
                ScrollBack2.IsEnabled = true;
                ScrollBack2.Opacity = 1;

                // Example: ScrollLength 100, PanelHeight 200 and content 800 give BlockLength 25;
                // a margin of -300 gives BlockTop 300 * 100 / 800 = 37.5. If content shrinks,
                // MoveStackPanel below pulls the margin back into the new range.
                TrueStackLength = Size.Height;
                BlockLength = ScrollLength * PanelHeight / TrueStackLength;
                BlockTop = -1 * StackPanel.Margin.Top * ScrollLength / TrueStackLength;
                // A non-zero length here also resizes ScrollBar2. Passing the current margin
                // re-applies the current offset through the clamps, and the thumb stays in step.
                MoveBar(BlockTop, BlockLength);
                MoveStackPanel(StackPanel.Margin.Top);
            }
            else
            {

                // Content fits: arrows and track stay visible but dimmed and disabled, and the
                // thumb and page targets are hidden so nothing on the bar can scroll.
                UpButton.Visibility = Visibility.Visible;
                UpButton.IsEnabled = false;
                UpButton.Opacity = 0.3;
                DownButton.Visibility = Visibility.Visible;
                DownButton.IsEnabled = false;
                DownButton.Opacity = 0.3;

                ScrollBar1.Visibility = Visibility.Hidden;
                ScrollBar2.Visibility = Visibility.Hidden;
                ScrollBar3.Visibility = Visibility.Hidden;

                ScrollBack1.Visibility = Visibility.Visible;
                ScrollBack1.IsEnabled = false;
                ScrollBack1.Opacity = 0.3;

                ScrollBack2Up.Visibility = Visibility.Hidden;
                ScrollBack2Down.Visibility = Visibility.Hidden;

                ScrollBack3.Visibility = Visibility.Visible;
                ScrollBack3.IsEnabled = false;
                ScrollBack3.Opacity = 0.3;

                ScrollBack2.Visibility = Visibility.Visible;
                ScrollBack2.IsEnabled = false;
                ScrollBack2.Opacity = 0.3;
            }
        }
        /// <summary>
        /// Places the thumb at newYPosition in track coordinates and redraws the page targets
        /// around it; a newBarLength of 0 keeps the current length. It only redraws the bar;
        /// callers move the content themselves.
        /// </summary>
        private void MoveBar(double newYPosition, double newBarLength)
        {
            BlockTop = newYPosition;
            if (newBarLength != 0)
            {
                BlockLength = newBarLength;
                ScrollBar2.Height = BlockLength;
            }
            //canh giua thanh tru?t
            if (BlockTop < 0)
                BlockTop = 0;
            // With length 25 on a track of 100, a request of 90 becomes 75, and a negative one
            // becomes 0.
            if (BlockTop > ScrollLength - BlockLength)
                BlockTop = ScrollLength - BlockLength;
            // The top cap starts 3.5 above the body and the bottom cap 0.5 before its end, so the
            // pieces overlap; adding ScrollTop turns track offsets into canvas positions.
            Canvas.SetTop(ScrollBar1, BlockTop + ScrollTop - 3.5);
            Canvas.SetTop(ScrollBar2, BlockTop + ScrollTop);
            // ScrollBack2Up starts at the track top, so its height alone fills the gap down to the
            // thumb.
            ScrollBack2Up.Height = BlockTop;
            Canvas.SetTop(ScrollBack2Down, BlockTop + ScrollTop + BlockLength);
            Canvas.SetTop(ScrollBar3, BlockTop + ScrollTop + BlockLength - 0.5);
            // Track left under the thumb; it is negative only if BlockLength exceeds ScrollLength,
            // and WPF rejects a negative Height.
            double height = ScrollLength - BlockTop - BlockLength;
            if (height < 0)
                ScrollBack2Down.Height = 0;
            else ScrollBack2Down.Height = height;
        }
        /// <summary>
        /// Sets the content offset clamped to [PanelHeight - TrueStackLength, 0], where 0 shows the
        /// top and the lower bound puts the content end at the view bottom. With view 200 and
        /// content 800, -650 becomes -600 and 20 becomes 0. The upper clamp runs last, so 0 wins
        /// when content is shorter than the view.
        /// </summary>
        private void MoveStackPanel(double yPosition)
        {
            NewMargin = StackPanel.Margin;
            NewMargin.Top = yPosition;
            if (NewMargin.Top < (TrueStackLength - PanelHeight) * -1)
                NewMargin.Top = PanelHeight - TrueStackLength;
            if (NewMargin.Top > 0)
                NewMargin.Top = 0;
            StackPanel.Margin = NewMargin;
        }

        /// <summary>
        /// V? khung thanh tru?t
        /// </summary>
        private void DrawScrollBar()
        {
            // UpButtonSource gets keys 0-2 and DownButtonSource keys 3-5; the shared index carries
            // on across both loops.
            int index = 0;
            for (int i = 0; i < 3; i++)
            {
                UpButtonSource.Add(ScrollImages[index]);
                index++;
            }
            new SetImgBinding(UpButtonSource[0], UpButton);
            UpButton.MouseEnter += new MouseEventHandler(Button_MouseEnter);
            UpButton.MouseLeave += new MouseEventHandler(Button_MouseLeave);
            UpButton.MouseLeftButtonDown += new MouseButtonEventHandler(Button_MouseLeftButtonDown);
            UpButton.MouseLeftButtonUp += new MouseButtonEventHandler(Button_MouseLeftButtonUp);
            UpButton.Width = 16;
            UpButton.Height = 13;
            // Hidden at first; OnPanelSizeChange makes both arrows visible in either branch.
            UpButton.Visibility = Visibility.Hidden;
            ScrollBarCanvas.Children.Add(UpButton);


            for (int i = 3; i < 6; i++)
            {
                DownButtonSource.Add(ScrollImages[index]);
                index++;
            }
            new SetImgBinding(DownButtonSource[0], DownButton);
            DownButton.MouseEnter += new MouseEventHandler(Button_MouseEnter);
            DownButton.MouseLeave += new MouseEventHandler(Button_MouseLeave);
            DownButton.MouseLeftButtonDown += new MouseButtonEventHandler(Button_MouseLeftButtonDown);
            DownButton.MouseLeftButtonUp += new MouseButtonEventHandler(Button_MouseLeftButtonUp);
            // The down arrow sits 5 below the track end, past the 5-pixel bottom cap.
            Canvas.SetTop(DownButton, ScrollTop + ScrollLength + 5);
            DownButton.Width = 16;
            DownButton.Height = 13;
            DownButton.Visibility = Visibility.Hidden;
            ScrollBarCanvas.Children.Add(DownButton);

            new SetImgBinding(ScrollImages[9], ScrollBack1);
            ScrollBack1.Stretch = Stretch.Fill;
            ScrollBack1.Height = 5;
            ScrollBack1.Width = 13;
            // The top cap fills the 5 pixels just above the track.
            Canvas.SetTop(ScrollBack1, ScrollTop - 5);
            Canvas.SetLeft(ScrollBack1, 2);
            ScrollBarCanvas.Children.Add(ScrollBack1);

            new SetImgBinding(ScrollImages[10], ScrollBack2);
            ScrollBack2.Stretch = Stretch.Fill;
            ScrollBack2.Height = ScrollLength;
            ScrollBack2.Width = 13;
            Canvas.SetTop(ScrollBack2, ScrollTop);
            Canvas.SetLeft(ScrollBack2, 2);
            ScrollBarCanvas.Children.Add(ScrollBack2);

            // Page targets reuse the track body image. Added after ScrollBack2, they draw over it
            // and receive the clicks.
            new SetImgBinding(ScrollImages[10], ScrollBack2Up);
            ScrollBack2Up.MouseLeftButtonDown += new MouseButtonEventHandler(ScrollBlank_MouseLeftButtonDown);
            ScrollBack2Up.MouseLeftButtonUp += new MouseButtonEventHandler(ScrollBlank_MouseLeftButtonUp);
            Canvas.SetTop(ScrollBack2Up, ScrollTop);
            Canvas.SetLeft(ScrollBack2Up, 2);
            ScrollBack2Up.Stretch = Stretch.Fill;
            ScrollBack2Up.Width = 13;
            ScrollBack2Up.Height = 0;
            ScrollBack2Up.Visibility = Visibility.Hidden;
            ScrollBarCanvas.Children.Add(ScrollBack2Up);

            new SetImgBinding(ScrollImages[10], ScrollBack2Down);
            ScrollBack2Down.MouseLeftButtonDown += new MouseButtonEventHandler(ScrollBlank_MouseLeftButtonDown);
            ScrollBack2Down.MouseLeftButtonUp += new MouseButtonEventHandler(ScrollBlank_MouseLeftButtonUp);
            ScrollBack2Down.Stretch = Stretch.Fill;
            ScrollBack2Down.Width = 13;
            ScrollBack2Down.Height = ScrollLength - BlockLength;
            ScrollBack2Down.Visibility = Visibility.Hidden;
            // Initial placement only; MoveBar recomputes both page targets once content overflows.
            Canvas.SetTop(ScrollBack2Down, ScrollTop + ScrollLength - ScrollBack2Down.Height);
            Canvas.SetLeft(ScrollBack2Down, 2);
            ScrollBarCanvas.Children.Add(ScrollBack2Down);

            new SetImgBinding(ScrollImages[11], ScrollBack3);
            ScrollBack3.Stretch = Stretch.Fill;
            ScrollBack3.Height = 5;
            ScrollBack3.Width = 13;
            Canvas.SetTop(ScrollBack3, ScrollTop + ScrollLength);
            Canvas.SetLeft(ScrollBack3, 2);
            ScrollBarCanvas.Children.Add(ScrollBack3);

            // Thumb pieces start at ScrollLength until MoveBar places them; added last, they draw
            // above the track and page targets.
            new SetImgBinding(ScrollImages[6], ScrollBar1);
            ScrollBar1.Stretch = Stretch.Fill;
            ScrollBar1.Height = 4;
            ScrollBar1.Width = 8;
            Canvas.SetTop(ScrollBar1, ScrollLength);
            Canvas.SetLeft(ScrollBar1, 4.5);
            ScrollBarCanvas.Children.Add(ScrollBar1);

            new SetImgBinding(ScrollImages[7], ScrollBar2);
            ScrollBar2.Stretch = Stretch.Fill;
            // Only the thumb body takes drag input; the caps have no handlers.
            ScrollBar2.MouseMove += new MouseEventHandler(ScrollBlock_MouseMove);
            ScrollBar2.MouseEnter += new MouseEventHandler(ScrollBlock_MouseEnter);
            ScrollBar2.MouseLeave += new MouseEventHandler(ScrollBlock_MouseLeave);
            ScrollBar2.MouseLeftButtonDown += new MouseButtonEventHandler(ScrollBlock_MouseLeftButtonDown);
            ScrollBar2.MouseLeftButtonUp += new MouseButtonEventHandler(ScrollBlock_MouseLeftButtonUp);
            Canvas.SetTop(ScrollBar2, ScrollLength);
            Canvas.SetLeft(ScrollBar2, 4.5);
            ScrollBar2.Width = 8;
            ScrollBar2.Height = BlockLength;
            ScrollBar2.Visibility = Visibility.Hidden;
            ScrollBarCanvas.Children.Add(ScrollBar2);

            new SetImgBinding(ScrollImages[8], ScrollBar3);
            ScrollBar3.Stretch = Stretch.Fill;
            ScrollBar3.Height = 4;
            ScrollBar3.Width = 8;
            Canvas.SetTop(ScrollBar3, ScrollLength);
            Canvas.SetLeft(ScrollBar3, 4.5);
            ScrollBarCanvas.Children.Add(ScrollBar3);

            // Preview handlers on the grid run before the thumb's own press handler, so every
            // press first records MouseStart in grid coordinates.
            ScrollViewerGrid.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(ScrollView_PreviewMouseLeftButtonDown);
            ScrollViewerGrid.MouseMove += new MouseEventHandler(ScrollView_MouseMove);
            ScrollViewerGrid.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(ScrollView_PreviewMouseLeftButtonUp);
            ScrollViewerGrid.MouseLeave += new MouseEventHandler(ScrollView_MouseLeave);

        }
        #region khu v?c hi?n th? tru?t/chuy?n d?i hÏnh
        /// <summary>
        /// Hovering swaps in key 2 of the matching button.
        /// </summary>
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            b_scroll_click = true;
            Image image = sender as Image;
            if (image == DownButton)
                new SetImgBinding(DownButtonSource[2], image);
            else
                new SetImgBinding(UpButtonSource[2], image);
        }
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            b_scroll_click = false;
            Image image = sender as Image;
            if (image == DownButton)
                new SetImgBinding(DownButtonSource[0], image);
            else
                new SetImgBinding(UpButtonSource[0], image);
        }
        /// <summary>
        /// The first press scrolls one Movement at once, so a short click still moves, then
        /// attaches Time_Tick for repeats. While another step is active the press only takes
        /// capture, so its release still reaches this button.
        /// </summary>
        private void Button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            b_scroll_click = true;
            Image image = sender as Image;
            if (!IsAttachFunction && UnitMove == 0)
            {
                CurrentImage = image;
                if (image == UpButton)
                {
                    MoveStackPanel(StackPanel.Margin.Top + Movement);
                    // Bar position from the new margin: margin -300 on content 800 with track 100
                    // gives 37.5.
                    MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                    UnitMove = ClickUp;//Lấy id
                    new SetImgBinding(UpButtonSource[1], image);
                }
                else
                {
                    MoveStackPanel(StackPanel.Margin.Top - Movement);
                    MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                    UnitMove = ClickDown;
                    new SetImgBinding(DownButtonSource[1], image);
                }
                CountPage = 1;
                UpdateTimer.Tick += new EventHandler(Time_Tick);
                IsAttachFunction = true;
            }
            image.CaptureMouse();//Nhận sự kiện bên trái tới khi nút chuột buông ra
        }
        /// <summary>
        /// Stops only arrow repeats (codes 3 and 4). The removed delegate equals the added one
        /// because both wrap the same method on this instance.
        /// </summary>
        private void Button_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            b_scroll_click = false;
            Image image = sender as Image;
            if (image == UpButton)
                new SetImgBinding(UpButtonSource[2], image);
            else
                new SetImgBinding(DownButtonSource[2], image);
            if (IsAttachFunction)
            {
                if (UnitMove == ClickDown || UnitMove == ClickUp)
                {
                    UpdateTimer.Tick -= new EventHandler(Time_Tick);
                    IsAttachFunction = false;
                    UnitMove = 0;
                }
            }
            image.ReleaseMouseCapture();
        }
        /// <summary>
        /// ButtonStart.Y is the canvas top of the thumb body, so the target is clamped in canvas
        /// terms to [ScrollTop, ScrollTop + ScrollLength - BlockLength], then shifted back to track
        /// terms for MoveBar. The content follows from the clamped BlockTop: 37.5 on track 100 with
        /// content 800 gives margin -300.
        /// </summary>
        private void ScrollBlock_MouseMove(object sender, MouseEventArgs e)
        {
            b_scroll_click = true;
            if (IsDragging)
            {
                Point MousePosition = e.GetPosition(ScrollBarCanvas);
                double NewBlockTop = ButtonStart.Y + MousePosition.Y - MouseStart.Y;
                if (NewBlockTop < ScrollTop)
                    NewBlockTop = ScrollTop;
                if (NewBlockTop > ScrollTop + ScrollLength - BlockLength)
                    NewBlockTop = ScrollTop + ScrollLength - BlockLength;
                MoveBar(NewBlockTop - ScrollTop, 0);
                MoveStackPanel(-1 * TrueStackLength * BlockTop / ScrollLength);
            }
        }
        /// <summary>
        /// Drags the content itself, so that it follows the pointer: moving the pointer down by 10
        /// raises the margin by 10 and moves the thumb up in proportion.
        /// </summary>
        private void ScrollView_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (IsDragging_scrollview)
                {
                    Point MousePosition = e.GetPosition(ScrollViewerGrid);

                    // The drag is skipped while content has never overflowed.
                    if (TrueStackLength != 0)
                    {
                        // The new margin is turned into a thumb offset, clamped to the track and
                        // turned back. Because BlockLength * TrueStackLength / ScrollLength equals
                        // PanelHeight, this keeps the margin in [PanelHeight - TrueStackLength,
                        // 0].
                        double NewBlockTop = -1 * (StackPanel.Margin.Top + MousePosition.Y - MouseStart.Y) * ScrollLength / TrueStackLength;
                        if (NewBlockTop < 0)
                            NewBlockTop = 0;
                        if (NewBlockTop > ScrollLength - BlockLength)
                            NewBlockTop = ScrollLength - BlockLength;
                        NewMargin = StackPanel.Margin;
                        NewMargin.Top = -1 * TrueStackLength * NewBlockTop / ScrollLength;
                        StackPanel.Margin = NewMargin;

                        // Same placement as in MoveBar, done inline with the already clamped
                        // value.
                        BlockTop = NewBlockTop;
                        if (BlockTop < 0)
                            BlockTop = 0;
                        if (BlockTop > ScrollLength - BlockLength)
                            BlockTop = ScrollLength - BlockLength;
                        Canvas.SetTop(ScrollBar1, BlockTop + ScrollTop - 3.5);
                        Canvas.SetTop(ScrollBar2, BlockTop + ScrollTop);
                        ScrollBack2Up.Height = BlockTop;
                        Canvas.SetTop(ScrollBack2Down, BlockTop + ScrollTop + BlockLength);
                        Canvas.SetTop(ScrollBar3, BlockTop + ScrollTop + BlockLength - 0.5);
                        double height = ScrollLength - BlockTop - BlockLength;


                        if (height < 0)
                            ScrollBack2Down.Height = 0;
                        else ScrollBack2Down.Height = height;

                        // The origin moves on every event, so each event applies only the movement
                        // since the last one.
                        MouseStart = MousePosition;
                    }
                }
            }
            catch { }


        }
        private void ScrollBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            b_scroll_click = true;
        }
        private void ScrollBlock_MouseLeave(object sender, MouseEventArgs e)
        {
            b_scroll_click = false;
        }
        /// <summary>
        /// Records the press in grid coordinates and the thumb's canvas position as drag origins;
        /// capture keeps MouseMove arriving while the pointer is off the thumb.
        /// </summary>
        private void ScrollBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            b_scroll_click = true;
            Image image = sender as Image;
            MouseStart = e.GetPosition(ScrollViewerGrid);
            ButtonStart = new Point(Canvas.GetLeft(image), Canvas.GetTop(image));
            IsDragging = true;
            image.CaptureMouse();
        }

        /// <summary>
        /// Presses left of the 22-pixel bar column start a content drag; presses on the bar do not.
        /// </summary>
        private void ScrollView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MouseStart = e.GetPosition(ScrollViewerGrid);
            if (MouseStart.X < PanelWidth - 22)
                IsDragging_scrollview = true;
        }
        private void ScrollBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            b_scroll_click = false;
            Image image = sender as Image;
            IsDragging = false;
            image.ReleaseMouseCapture();
        }
        private void ScrollView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsDragging_scrollview = false;
        }
        /// <summary>
        /// Leaving the grid ends a content drag, since the grid does not capture the mouse.
        /// </summary>
        private void ScrollView_MouseLeave(object sender, MouseEventArgs e)
        {
            IsDragging_scrollview = false;
        }
        /// <summary>
        /// Nút kéo thanh tr??t theo trang lên và xu?ng
        /// </summary>
        private void ScrollBlank_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the track above the thumb pages up one view height, clicking below pages
            // down. With view 200 and content 800, margin -300 becomes -500 and the thumb moves
            // from 37.5 to 62.5; the timer then repeats the page.
            b_scroll_click = true;
            Image image = sender as Image;
            if (!IsAttachFunction && UnitMove == 0)
            {
                CurrentImage = image;
                if (image == ScrollBack2Up)
                {
                    MoveStackPanel(StackPanel.Margin.Top + PanelHeight);
                    MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                    UnitMove = PageUp;
                }
                else
                {
                    MoveStackPanel(StackPanel.Margin.Top - PanelHeight);
                    MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                    UnitMove = PageDown;
                }
                UpdateTimer.Tick += new EventHandler(Time_Tick);
                IsAttachFunction = true;
                CountPage = MaxCount;
            }
            image.CaptureMouse();
        }
        private void ScrollBlank_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Stops only track repeats (codes 1 and 2).
            b_scroll_click = false;
            Image image = sender as Image;
            if (IsAttachFunction)
            {
                if (UnitMove == PageUp || UnitMove == PageDown)
                {
                    UpdateTimer.Tick -= new EventHandler(Time_Tick);
                    IsAttachFunction = false;
                    UnitMove = 0;
                }
            }
            image.ReleaseMouseCapture();
        }
        /// <summary>
        /// Runs one repeated step per tick for the code in UnitMove. Mouse cases release capture
        /// before testing IsMouseOver, so the test follows the real pointer, and take it back so
        /// the release still arrives. Stepping pauses while the pointer is off the target and
        /// resumes when it returns. Key cases always step.
        /// </summary>
        private void Time_Tick(object sender, EventArgs e)
        {

            switch (UnitMove)
            {
                case 1:
                    CurrentImage.ReleaseMouseCapture();//Gi?i phong s? ki?n
                    if (CurrentImage.IsMouseOver)
                    {
                        MoveStackPanel(StackPanel.Margin.Top + PanelHeight);
                        MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                    }
                    CurrentImage.CaptureMouse();
                    break;
                case 2:
                    CurrentImage.ReleaseMouseCapture();
                    if (CurrentImage.IsMouseOver)
                    {
                        MoveStackPanel(StackPanel.Margin.Top - PanelHeight);
                        MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                    }
                    CurrentImage.CaptureMouse();
                    break;
                case 3:
                    CurrentImage.ReleaseMouseCapture();
                    if (CurrentImage.IsMouseOver)
                    {
                        // Shows the pressed image while the pointer is over the button and the
                        // rest image once it moves off.
                        new SetImgBinding(UpButtonSource[1], CurrentImage);
                        MoveStackPanel(StackPanel.Margin.Top + Movement);
                        MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                    }
                    else
                        new SetImgBinding(UpButtonSource[0], CurrentImage);
                    CurrentImage.CaptureMouse();
                    break;
                case 4:
                    CurrentImage.ReleaseMouseCapture();
                    if (CurrentImage.IsMouseOver)
                    {
                        new SetImgBinding(DownButtonSource[1], CurrentImage);
                        MoveStackPanel(StackPanel.Margin.Top - Movement);
                        MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                    }
                    else
                        new SetImgBinding(DownButtonSource[0], CurrentImage);
                    CurrentImage.CaptureMouse();
                    break;
                case 5:
                    MoveStackPanel(StackPanel.Margin.Top + PanelHeight);
                    MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                    break;
                case 6:
                    MoveStackPanel(StackPanel.Margin.Top - PanelHeight);
                    MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                    break;
                case 7:
                    MoveStackPanel(StackPanel.Margin.Top + Movement);
                    MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                    break;
                case 8:
                    MoveStackPanel(StackPanel.Margin.Top - Movement);
                    MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Page Down and Page Up move one view height, the arrow keys one Movement, then Time_Tick
        /// repeats the step. Keyboard auto-repeat sends more KeyDown events, but the UnitMove guard
        /// ignores them while a step runs. Keys do nothing during a mouse repeat.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);
            switch (args.Key)
            {
                case Key.Next: //Page Down&Page Next
                    if (!IsAttachFunction && UnitMove == 0)
                    {
                        MoveStackPanel(StackPanel.Margin.Top - PanelHeight);
                        MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                        UnitMove = KeyPageDown;
                        CountPage = 2;
                        UpdateTimer.Tick += new EventHandler(Time_Tick);
                    }
                    break;
                case Key.Prior: //Page Up
                    if (!IsAttachFunction && UnitMove == 0)
                    {
                        MoveStackPanel(StackPanel.Margin.Top + PanelHeight);
                        MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                        UnitMove = KeyPageUp;
                        CountPage = 2;
                        UpdateTimer.Tick += new EventHandler(Time_Tick);
                    }
                    break;
                case Key.Down: //Down Key
                    if (!IsAttachFunction && UnitMove == 0)
                    {
                        MoveStackPanel(StackPanel.Margin.Top - Movement);
                        MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                        UnitMove = KeyDownLength;
                        CountPage = 1;
                        UpdateTimer.Tick += new EventHandler(Time_Tick);
                    }
                    break;
                case Key.Up: //Up Key
                    if (!IsAttachFunction && UnitMove == 0)
                    {
                        MoveStackPanel(StackPanel.Margin.Top + Movement);
                        MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                        UnitMove = KeyUpLength;
                        CountPage = 1;
                        UpdateTimer.Tick += new EventHandler(Time_Tick);
                    }
                    break;
            }
            ScrollViewerCanvas.Focus();
        }
        /// <summary>
        /// Releasing either key of a pair ends that pair's repeat, whichever key started it; a
        /// mouse repeat is left running.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs args)   //Stop scrolling up end down
        {
            base.OnKeyUp(args);
            switch (args.Key)
            {
                case Key.Next: //Page Down
                    if (!IsAttachFunction)
                    {
                        if (UnitMove == KeyPageDown || UnitMove == KeyPageUp)
                        {
                            UnitMove = 0;
                            UpdateTimer.Tick -= new EventHandler(Time_Tick);
                        }
                    }
                    break;
                case Key.Prior: //Page Up
                    if (!IsAttachFunction)
                    {
                        if (UnitMove == KeyPageDown || UnitMove == KeyPageUp)
                        {
                            UnitMove = 0;
                            UpdateTimer.Tick -= new EventHandler(Time_Tick);
                        }
                    }
                    break;
                case Key.Down: //Down key
                    if (!IsAttachFunction)
                    {
                        if (UnitMove == KeyDownLength || UnitMove == KeyUpLength)
                        {
                            UnitMove = 0;
                            UpdateTimer.Tick -= new EventHandler(Time_Tick);
                        }
                    }
                    break;
                case Key.Up: //Up key
                    if (!IsAttachFunction)
                    {
                        if (UnitMove == KeyDownLength || UnitMove == KeyUpLength)
                        {
                            UnitMove = 0;
                            UpdateTimer.Tick -= new EventHandler(Time_Tick);
                        }
                    }
                    break;
            }
            ScrollViewerCanvas.Focus();
        }
        /// <summary>
        /// Each wheel event scrolls 3 * Movement = 30 pixels in the direction of Delta's sign; a
        /// Delta of 0 takes the downward branch.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Delta > 0)
            {
                MoveStackPanel(StackPanel.Margin.Top + 3 * Movement);
                MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
            }
            else
            {
                MoveStackPanel(StackPanel.Margin.Top - 3 * Movement);
                MoveBar(-1 * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
            }
        }
    }
}
