/*
 * Builds a custom vertical scroller. A clipping grid holds a stack panel of caller-supplied
 * elements in column 0 and a scroll bar drawn from images on a canvas in column 1. Content is
 * scrolled by changing the stack panel's top margin. MoveStackPanel clamps that margin, then
 * MoveBar places the thumb and track pieces to match; nearly every input path calls the two in
 * that order, scaling between margin and thumb by ScrollLength / TrueStackLength.
 * OnPanelSizeChange recomputes the content height and thumb length whenever the stack panel
 * resizes, and shows or hides the bar. Arrow buttons, track clicks and held keys take one step at
 * once, then attach Time_Tick to a 200 ms timer to repeat it until release, with UnitMove naming
 * the repeating action.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace fenvania
{
    public partial class downloadScrollViewer : UserControl
    {
        #region Callout

        #region CalloutScroll
        /// <summary>
        /// Column 0 of this grid holds StackPanel and column 1 holds ScrollBarCanvas.
        /// </summary>
        private Grid ScrollViewerGrid; // parent layout of scroller
        /// <summary>
        /// Every scroll bar image is placed on this 22-pixel-wide canvas by absolute coordinates.
        /// </summary>
        private Canvas ScrollBarCanvas = new Canvas(); // layout of scroll bar
        /// <summary>
        /// Content is moved by setting this panel's top margin, kept between PanelHeight -
        /// TrueStackLength and 0, rather than by a ScrollViewer.
        /// </summary>
        private StackPanel StackPanel = new StackPanel(); //holds panels to scroll up and down
        /// <summary>
        /// The timer runs from construction on but does nothing until a press or key-down attaches
        /// Time_Tick; the matching release detaches it.
        /// </summary>
        DispatcherTimer UpdateTimer; // timer to move panels 
        private Image UpButton = new Image(); //the Up button image
        private Image DownButton = new Image(); //the Down button image
        /// <summary>
        /// ScrollBack1 and ScrollBack3 are 5-pixel caps above and below the track, and ScrollBack2
        /// is the whole track. ScrollBack2Up and ScrollBack2Down are click targets laid over the
        /// track above and below the thumb.
        /// </summary>
        private Image ScrollBack1 = new Image();
        private Image ScrollBack2Up = new Image();
        private Image ScrollBack2 = new Image();
        private Image ScrollBack2Down = new Image();
        private Image ScrollBack3 = new Image();
        /// <summary>
        /// ScrollBar2 is the stretchable middle of the thumb, and ScrollBar1 and ScrollBar3 are
        /// 4-pixel end pieces placed at its top and bottom.
        /// </summary>
        private Image ScrollBar1 = new Image(); //the scroll block image
        private Image ScrollBar2 = new Image(); //the scroll block image
        private Image ScrollBar3 = new Image(); //the scroll block image

        /// <summary>
        /// Holds the arrow or track image last pressed; while a mouse hold repeats, Time_Tick
        /// releases, tests and recaptures the mouse on it.
        /// </summary>
        private Image CurrentImage = null;
        /// <summary>
        /// Holds a scratch copy of the stack panel margin; Thickness is a struct, so the copy is
        /// edited and then assigned back to take effect.
        /// </summary>
        private Thickness NewMargin;

        /// <summary>
        /// DrawScrollBar gives each list three entries. By their use, entry 0 is shown at rest,
        /// entry 1 while pressed, and entry 2 while hovered or just released.
        /// </summary>
        private List<string> UpButtonSource = new List<string>(); //all UpButton image statuss
        private List<string> DownButtonSource = new List<string>();

        /// <summary>
        /// Each arrow-button or arrow-key step moves this many pixels; the mouse wheel moves three
        /// times this per event.
        /// </summary>
        private double Movement = 10; //amount of stackpanel to move in every time      	
        /// <summary>
        /// Canvas y of the track's top edge; the thumb's canvas top is ScrollTop + BlockTop.
        /// </summary>
        private double ScrollTop = 21;//vertical location of Scroll
        /// <summary>
        /// Thumb offset from the track top; MoveBar keeps it in 0 .. ScrollLength - BlockLength.
        /// </summary>
        private double BlockTop = 30; //vertical location of scroll block
        /// <summary>
        /// Recomputed as ScrollLength * PanelHeight / TrueStackLength whenever the content
        /// overflows the view.
        /// </summary>
        public double BlockLength = 40; //length of scroll block
        /// <summary>
        /// The codes 1 to 8 stored in UnitMove match the case labels in Time_Tick.
        /// </summary>
        private int PageUp = 1; //constant to page up
        private int PageDown = 2; //constant to page down
        private int ClickUp = 3; //constant to one step up
        private int ClickDown = 4; //constant to one step down
        private int MaxCount = 5; // set to max count
        /// <summary>
        /// Holds the code of the action now repeating, or 0 when idle. Every start path requires 0,
        /// so a second press or a key autorepeat cannot attach Time_Tick twice.
        /// </summary>
        private int UnitMove = 0; //constant to move amount
        private int CountPage = 0; // count number
        private int KeyPageUp = 5;
        private int KeyPageDown = 6;
        private int KeyUpLength = 7;
        private int KeyDownLength = 8;
        /// <summary>
        /// Only mouse holds on the arrows or track set this. Key-up handlers act only while it is
        /// false, so releasing a key leaves a mouse hold running.
        /// </summary>
        private bool IsAttachFunction = false; //whether is Attach Function status 
        /// <summary>
        /// IsDragging marks a thumb drag; IsDragging_scrollview marks a drag of the content itself.
        /// </summary>
        private bool IsDragging = false;//whether drag the scroll block
        private bool IsDragging_scrollview = false;
        /// <summary>
        /// Both drags share this. A thumb drag keeps it at the press point; a content drag moves it
        /// to the latest pointer position on each move.
        /// </summary>
        private Point MouseStart; //store the mouse location when button down occurs,
        /// <summary>
        /// Stores the thumb's canvas position at the moment it was pressed.
        /// </summary>
        private Point ButtonStart//store the block location when button down occurs
        = new Point();
        /// <summary>
        /// Measured height of the stack panel; it stays 0 until the content first grows taller than
        /// PanelHeight.
        /// </summary>
        private double TrueStackLength; //length of all panel
        /// <summary>
        /// Length in pixels of the track the thumb travels along, passed in by the caller.
        /// </summary>
        private double ScrollLength; //total scroll length
        private double PanelHeight;//height of each panel
        private double PanelWidth;//width of each panel

        /// <summary>
        /// Image keys passed to SetImgBinding. Entries 0-2 serve the up arrow and 3-5 the down
        /// arrow; 6-8 serve the thumb's top, middle and bottom, and 9-11 the track's top cap, body
        /// and bottom cap.
        /// </summary>
        private static readonly string[] ScrollImages = { 
																			    "Rows[2][15]", 
																			    "Rows[0][15]",
																			    "Rows[5][15]",
																			    "Rows[3][15]",
																			    "Rows[1][15]",
																			    "Rows[4][15]",
																			    "Rows[6][15]", 
                                                                                "Rows[8][15]", 
                                                                                "Rows[10][15]", 
                                                                                "Rows[12][15]",
                                                                                "Rows[14][15]",
                                                                                "Rows[16][15]"
                                                                              };
        #endregion
        #endregion
        #region Constructor
        /// <summary>
        /// Sizes the XAML parts to Width by Height and puts the stack panel and bar canvas into the
        /// grid. It then adds the elements of list in order, builds the bar and starts the timer.
        /// The bar stays hidden until the stack panel's SizeChanged reports content taller than
        /// Height.
        /// </summary>
        public downloadScrollViewer(List<UIElement> list, double scrolllength, double Height, double Width)
        {
            InitializeComponent();
            this.lb_showstatus.Content = CommonString.strNoContent;

            //store,height and length
            this.ScrollLength = scrolllength;
            this.PanelHeight = Height;
            this.PanelWidth = Width;


            //resize components.
            this.ScrollViewerCanvas.Width = PanelWidth;
            this.ScrollViewerCanvas.Height = PanelHeight;
            this.uc_myscroll.Width = PanelWidth;
            this.uc_myscroll.Height = PanelHeight;
            this.ScrollViewerForGrid.Width = PanelWidth;
            this.ScrollViewerForGrid.Height = PanelHeight;
            this.lb_showstatus.Width = Width;
            this.lb_showstatus.Height = Height; 

            //assure that the focus rectangle will not appear when scroll view obtains the focus.
            Style style1 = new Style();
            this.FocusVisualStyle = style1;            
            //initialize declared stack panel
            this.ScrollViewerGrid = this.ScrollViewerForGrid;
            this.ScrollViewerGrid.Height = this.PanelHeight;
            this.ScrollViewerGrid.Width = this.PanelWidth;
            // The transparent background makes empty areas of the grid hit-testable, which the
            // content-drag handlers need. ClipToBounds hides the content pushed outside by a
            // negative margin.
            this.ScrollViewerGrid.Background = Brushes.Transparent;
            this.ScrollViewerGrid.ClipToBounds = true;
            //init declared canvas child size
            ScrollBarCanvas.Height = this.PanelHeight;
            ScrollBarCanvas.Width = 22;
            // Leaves 28 pixels for the 22-pixel bar column. The SizeChanged subscription is what
            // keeps the bar in step with the content height.
            StackPanel.Width = PanelWidth - 28;
            StackPanel.SizeChanged += new SizeChangedEventHandler(OnPanelSizeChange);

            //clear focusvisualstyle
            this.StackPanel.FocusVisualStyle = null;
            //get keyboard input focus and prepare for receiving keypress event
            this.StackPanel.Focusable = true;
            //put child stackpanel and canvas into its parent scroll viewer its corresponding column
            ScrollViewerGrid.Children.Add(StackPanel);
            Grid.SetColumn(StackPanel, 0);
            ScrollViewerGrid.Children.Add(ScrollBarCanvas);
            Grid.SetColumn(ScrollBarCanvas, 1);

            //add content into child stackPanel
            for( int i = 0; i < list.Count; ++i)
            {
                // A null list throws on list.Count above, before any element is added.
                StackPanel.Children.Add(list[i]);
            }
            
            //initialize theme resources
            this.DrawScrollBar();
            //initialize timer
            UpdateTimer = new DispatcherTimer();
            // Sets 200 ms between repeats of a held arrow, track click or key.
            UpdateTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            UpdateTimer.Start();

        }

        #endregion
        #region Callout
        #region Callout CalloutScroll
        /// <summary>
        /// Runs on every stack panel resize. If the content is taller than the view, it shows the
        /// arrows, thumb and track, records the new height, and recomputes thumb length and
        /// position. Otherwise it hides the arrows and thumb and leaves the track pieces visible
        /// but disabled at opacity 0.3.
        /// </summary>
        void OnPanelSizeChange(object sender, SizeChangedEventArgs e)
        {
            Size NewSize = e.NewSize;
			//the true length of stackpanel exceed corresponding scroll length then draw scrollbar
			if (NewSize.Height > PanelHeight )
			{
				UpButton.Visibility = Visibility.Visible;
				UpButton.IsEnabled = true;
				UpButton.Opacity = 1.0F;
				DownButton.Visibility = Visibility.Visible;
				DownButton.IsEnabled = true;
				DownButton.Opacity = 1.0F;
				ScrollBar1.Visibility = Visibility.Visible;
				ScrollBar2.Visibility = Visibility.Visible;
   				ScrollBar3.Visibility = Visibility.Visible;				
                ScrollBack1.Visibility = Visibility.Visible;
				ScrollBack1.IsEnabled = true;
				ScrollBack1.Opacity = 1.0F;
                ScrollBack2Up.Visibility = Visibility.Visible;
                ScrollBack2Down.Visibility = Visibility.Visible;
                ScrollBack3.Visibility = Visibility.Visible;
				ScrollBack3.IsEnabled = true;
				ScrollBack3.Opacity = 1.0F;
                ScrollBack2.Visibility = Visibility.Visible;
				ScrollBack2.IsEnabled = true;
				ScrollBack2.Opacity = 1.0F;
				// Example: track 200, view 300 and content 600 give a thumb of 200*300/600 = 100.
				// A margin of -150 gives BlockTop 150*200/600 = 50.
				TrueStackLength = NewSize.Height;
                BlockLength = ScrollLength * PanelHeight / TrueStackLength;
                BlockTop = (-1 * StackPanel.Margin.Top) * ScrollLength / TrueStackLength;
                // Passing the new length resizes ScrollBar2 and re-clamps BlockTop to the shorter
                // free range of the track.
                MoveBar(BlockTop, BlockLength);
                // Passing the current margin re-applies the current offset through the clamps. If
                // the content has shrunk, this pulls the panel back so its bottom stays at the
                // bottom of the view.
                MoveStackPanel(StackPanel.Margin.Top);
				
			}
			//the true length does not exceed scroll length then clear scrollbar.
			else
			{
				UpButton.Visibility = Visibility.Hidden;
				UpButton.IsEnabled = false;
				UpButton.Opacity = 0.3;
				DownButton.Visibility = Visibility.Hidden;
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
		#endregion
		#region Callout CalloutScroll

        /// <summary>
        /// Places the thumb newYPosition pixels below the track top, clamped to 0 .. ScrollLength -
        /// BlockLength, and resizes the two track click targets around it. A newBarLength of 0
        /// keeps the current length, and every scroll path calls it that way. Example: with
        /// ScrollLength 200 and BlockLength 100, a newYPosition of 130 clamps to 100, so
        /// ScrollBack2Up gets height 100 and ScrollBack2Down height 0.
        /// </summary>
        void MoveBar(double newYPosition, double newBarLength)
        {
            BlockTop = newYPosition;
            if (newBarLength != 0)
            {
                //adjust the new Scroll Length
                BlockLength = newBarLength;

                //Adjust the size of scroll block
                ScrollBar2.Height = BlockLength;
            }
            //higher than top
            if (BlockTop < 0)
            {
                BlockTop = 0;
            }   

            //Adjust the top pos, if lower than the end bottom 
            if (BlockTop > ScrollLength - BlockLength)
            {
                BlockTop = ScrollLength - BlockLength;
            }
            // The end pieces overlap the middle piece: the top one starts 3.5 pixels above it and
            // the bottom one 0.5 pixels above its end.
            Canvas.SetTop(ScrollBar1, BlockTop + ScrollTop - 3.5);
            Canvas.SetTop(ScrollBar2, BlockTop + ScrollTop);
            // ScrollBack2Up stays at ScrollTop and grows down to the thumb. ScrollBack2Down moves
            // to the thumb's end and fills the rest of the track.
            ScrollBack2Up.Height = BlockTop; //set up back image's height
            Canvas.SetTop(ScrollBack2Down, BlockTop + ScrollTop + BlockLength);                
            Canvas.SetTop(ScrollBar3, BlockTop + ScrollTop + BlockLength - 0.5);
            double heightTmp = ScrollLength - BlockTop - BlockLength;
            // Keeps the height from going negative, which a FrameworkElement's Height does not
            // accept.
            if (heightTmp < 0)
            {
                ScrollBack2Down.Height = 0;
            }
            else
            {
                ScrollBack2Down.Height = heightTmp ; //set down back image's height
            }
                
        }
        /// <summary>
        /// Sets the top margin to yPosition clamped to PanelHeight - TrueStackLength .. 0, so the
        /// content's bottom never rises above the view's bottom and its top never drops below the
        /// view's top. Example: view 300 and content 600 allow -300 .. 0, so -350 becomes -300 and
        /// 20 becomes 0. When content fits, the lower bound is positive and the second check brings
        /// the result to 0. Callers derive the thumb from the clamped margin, so this runs before
        /// MoveBar.
        /// </summary>
        void MoveStackPanel(double yPosition)
        {
            NewMargin = StackPanel.Margin;
            NewMargin.Top = yPosition;
            //the new top less than the bottom pos of stackpanel
            if (NewMargin.Top < ((TrueStackLength - PanelHeight) * -1))
            {
                NewMargin.Top = PanelHeight - TrueStackLength;
            }
            if (NewMargin.Top > 0)
            {
                NewMargin.Top = 0;
            }
            StackPanel.Margin = NewMargin;
        }
        #endregion
        #region CalloutScroll
        /// <summary>
        /// Creates each scroll bar image once: it sizes and positions the image relative to
        /// ScrollTop and ScrollLength, wires its mouse handlers and adds it to ScrollBarCanvas.
        /// Last it hooks the content-drag handlers on the grid. Later children are drawn above
        /// earlier ones, so the track click targets lie over ScrollBack2 and the thumb pieces over
        /// them.
        /// </summary>
        void DrawScrollBar()
        {
			// tmpCount runs through both loops, so the up arrow takes ScrollImages 0-2 and the
			// down arrow 3-5.
			int tmpCount = 0;
			for(int i = 0; i < 3; ++i)
			{
				UpButtonSource.Add(ScrollImages[tmpCount]);
				tmpCount++;

			}
			new SetImgBinding(UpButtonSource[0],UpButton);
			UpButton.MouseEnter += new MouseEventHandler(Button_MouseEnter);
			UpButton.MouseLeave += new MouseEventHandler(Button_MouseLeave);
			UpButton.MouseLeftButtonDown += new MouseButtonEventHandler(Button_MouseLeftButtonDown);
			UpButton.MouseLeftButtonUp += new MouseButtonEventHandler(Button_MouseLeftButtonUp);
			UpButton.Width = 16;
			UpButton.Height = 13;
			// No Canvas.Top is set, so the up arrow sits at the canvas top, above the cap at
			// ScrollTop - 5.
			UpButton.Visibility = Visibility.Hidden;
			ScrollBarCanvas.Children.Add(UpButton);
			//init DownButton, adjust image with initial status and set its top and visibility
			//add DownButton to ScrollBar declared Canvas
			for(int i = 3; i < 6; ++i)
			{
				DownButtonSource.Add(ScrollImages[tmpCount]);
				tmpCount++;

			}
			new SetImgBinding(DownButtonSource[0],DownButton);
			DownButton.MouseEnter += new MouseEventHandler(Button_MouseEnter);
			DownButton.MouseLeave += new MouseEventHandler(Button_MouseLeave);
			DownButton.MouseLeftButtonDown += new MouseButtonEventHandler(Button_MouseLeftButtonDown);
			DownButton.MouseLeftButtonUp += new MouseButtonEventHandler(Button_MouseLeftButtonUp);
			// Puts the down arrow 5 pixels below the track end, just under the 5-pixel bottom cap.
			Canvas.SetTop(DownButton, ScrollTop + ScrollLength + 5);
			DownButton.Width = 16;
			DownButton.Height = 13;		
			DownButton.Visibility = Visibility.Hidden;
			ScrollBarCanvas.Children.Add(DownButton);
			//init ScrollBack1

		    new SetImgBinding(ScrollImages[9], ScrollBack1);
            ScrollBack1.Stretch = Stretch.Fill;
            ScrollBack1.Height = 5;
            ScrollBack1.Width = 13;
            // The top cap fills the 5 pixels just above the track.
            Canvas.SetTop(ScrollBack1, ScrollTop - 5);
            Canvas.SetLeft(ScrollBack1, 2);
			ScrollBarCanvas.Children.Add(ScrollBack1);

			//init MiddleBack

			new SetImgBinding(ScrollImages[10], ScrollBack2);
            ScrollBack2.Stretch = Stretch.Fill;
			// The full track spans ScrollTop to ScrollTop + ScrollLength.
			ScrollBack2.Height = ScrollLength;
			ScrollBack2.Width = 13;
			Canvas.SetTop(ScrollBack2, ScrollTop);
            Canvas.SetLeft(ScrollBack2, 2);
			ScrollBarCanvas.Children.Add(ScrollBack2);


            new SetImgBinding(ScrollImages[10], ScrollBack2Up);
            ScrollBack2Up.MouseLeftButtonDown += new MouseButtonEventHandler(ScrollBlank_MouseLeftButtonDown);
            ScrollBack2Up.MouseLeftButtonUp += new MouseButtonEventHandler(ScrollBlank_MouseLeftButtonUp);
            Canvas.SetTop(ScrollBack2Up, ScrollTop);
            Canvas.SetLeft(ScrollBack2Up, 2);
            ScrollBack2Up.Stretch = Stretch.Fill;
            ScrollBack2Up.Width = 13;
            // Height stays 0 until MoveBar sets it to BlockTop.
            ScrollBack2Up.Height = 0;
            ScrollBack2Up.Visibility = Visibility.Hidden;
            ScrollBarCanvas.Children.Add(ScrollBack2Up);


            new SetImgBinding(ScrollImages[10], ScrollBack2Down);
            ScrollBack2Down.MouseLeftButtonDown += new MouseButtonEventHandler(ScrollBlank_MouseLeftButtonDown);
            ScrollBack2Down.MouseLeftButtonUp += new MouseButtonEventHandler(ScrollBlank_MouseLeftButtonUp);
            ScrollBack2Down.Stretch = Stretch.Fill;
            ScrollBack2Down.Width = 13;
            // The first size uses the field default of BlockLength; MoveBar resizes and moves the
            // image once content overflows.
            ScrollBack2Down.Height = ScrollLength - BlockLength;
            ScrollBack2Down.Visibility = Visibility.Hidden;
            Canvas.SetTop(ScrollBack2Down, ScrollTop + ScrollLength - ScrollBack2Down.Height);
            Canvas.SetLeft(ScrollBack2Down, 2);
            ScrollBarCanvas.Children.Add(ScrollBack2Down);
			//init last buttom part of scrollview
			new SetImgBinding(ScrollImages[11],ScrollBack3);
            ScrollBack3.Stretch = Stretch.Fill;
			ScrollBack3.Height = 5;
			ScrollBack3.Width = 13;
			// The bottom cap starts where the track ends.
			Canvas.SetTop(ScrollBack3,ScrollTop + ScrollLength);
            Canvas.SetLeft(ScrollBack3, 2);
			ScrollBarCanvas.Children.Add(ScrollBack3);
			//init corron
			new SetImgBinding(ScrollImages[6],ScrollBar1);
			ScrollBar1.Stretch = Stretch.Fill;
			ScrollBar1.Height = 4;
			ScrollBar1.Width = 8;
            // The thumb pieces start at y = ScrollLength; the first MoveBar call moves them into
            // place.
            Canvas.SetTop(ScrollBar1, ScrollLength);
            Canvas.SetLeft(ScrollBar1, 4.5);			
			ScrollBarCanvas.Children.Add(ScrollBar1);

            //init ScrollBar, adjust image with initial status and set its top and visibility
            //add Button to ScrollBar declared Canvas
            new SetImgBinding(ScrollImages[7],ScrollBar2);
			ScrollBar2.Stretch = Stretch.Fill;
			// Only the middle piece takes drag input; the end pieces have no handlers.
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

			//init down corron image
						new SetImgBinding(ScrollImages[8],ScrollBar3);
			ScrollBar3.Stretch = Stretch.Fill;
			ScrollBar3.Height = 4;
			ScrollBar3.Width = 8;
            Canvas.SetTop(ScrollBar3, ScrollLength);
            Canvas.SetLeft(ScrollBar3, 4.5);			
			ScrollBarCanvas.Children.Add(ScrollBar3);
			//set method of response

			ScrollViewerGrid.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(ScrollView_PreviewMouseLeftButtonDown);
			ScrollViewerGrid.MouseMove += new MouseEventHandler(ScrollView_MouseMove);
            ScrollViewerGrid.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(ScrollView_PreviewMouseLeftButtonUp);
			ScrollViewerGrid.MouseLeave += new MouseEventHandler(ScrollView_MouseLeave);
		
        }
        #endregion
        #region Callout CalloutScroll
        
		/// <summary>
		/// Shows entry 2 of the hovered arrow's list; any sender other than DownButton is treated
		/// as the up arrow.
		/// </summary>
		void Button_MouseEnter(object sender, MouseEventArgs e)
		{
			Image tmpImage = sender as Image;
			if(tmpImage == DownButton )
			{
				new SetImgBinding(DownButtonSource[2],tmpImage);
			}
			else
			{
				new SetImgBinding(UpButtonSource[2],tmpImage);
			}
		}
		/// <summary>
		/// Returns the arrow to its resting image, entry 0.
		/// </summary>
		void Button_MouseLeave(object sender, MouseEventArgs e)
		{
			Image tmpImage = sender as Image;
			if( tmpImage == DownButton)
			{
				new SetImgBinding(DownButtonSource[0],tmpImage);
			}
			else
			{
				new SetImgBinding(UpButtonSource[0],tmpImage);
			}
		}
		/// <summary>
		/// Takes one Movement step at once and records the direction in UnitMove and the image in
		/// CurrentImage. It then attaches Time_Tick so the step repeats every 200 ms while held;
		/// the guard keeps a second press from attaching another handler. Capturing the mouse makes
		/// the button-up reach this image even when the pointer is released elsewhere.
		/// </summary>
		void Button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Image tmpImage = sender as Image;
            if (IsAttachFunction == false && UnitMove == 0)
            {
                CurrentImage = tmpImage;
                if (tmpImage == UpButton)
                {
                    MoveStackPanel(StackPanel.Margin.Top + Movement);
                    // The thumb follows the clamped margin. Example: margin -60, content 600 and
                    // track 200 give 60/600*200 = 20.
                    MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                    //unitmove indicate clicked up
                    UnitMove = ClickUp;
                    new SetImgBinding(UpButtonSource[1], tmpImage);
                }
                else
                {
                    MoveStackPanel(StackPanel.Margin.Top - Movement);
                    MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                    //unitmove indicate clicked down
                    UnitMove = ClickDown;
                    new SetImgBinding(DownButtonSource[1], tmpImage);
                }
                CountPage = 1; // make only any time be moved
                UpdateTimer.Tick += new EventHandler(Time_Tick);
                IsAttachFunction = true;//set attaching function
            }
			tmpImage.CaptureMouse();
			
		}
		/// <summary>
		/// Restores the hover image and ends the repeat only if an arrow started the hold, then
		/// releases capture. Using -= with a new delegate for the same method on the same object
		/// removes the handler added on press.
		/// </summary>
		void Button_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			Image tmpImage = sender as Image;
			if(tmpImage == UpButton)
			{
				new SetImgBinding(UpButtonSource[2],tmpImage);
			}
			else
			{
				new SetImgBinding(DownButtonSource[2],tmpImage);
			}
            //clear attaching function
            if (IsAttachFunction == true)
            {
                if (UnitMove == ClickDown || UnitMove == ClickUp)
                {
                    UpdateTimer.Tick -= new EventHandler(Time_Tick);
                    IsAttachFunction = false;
                    UnitMove = 0;
                }
            }
			tmpImage.ReleaseMouseCapture();
		}

        #endregion
        #region Callout CalloutScroll
        /// <summary>
        /// While a thumb drag is active, moves the thumb by the pointer's vertical travel and
        /// scrolls the content to match.
        /// </summary>
        void ScrollBlock_MouseMove(object sender, MouseEventArgs e)
        {
            
            if (IsDragging == true)
            {
                Point MousePos = e.GetPosition(ScrollBarCanvas);
                // Adds the pointer's vertical travel since the press to the thumb's canvas top at
                // press, then clamps in canvas coordinates to ScrollTop .. ScrollTop +
                // ScrollLength - BlockLength.
                double newBlockTop = (ButtonStart.Y + MousePos.Y - MouseStart.Y);
                //Newpos is higher than the top, let it at the top 
                if (newBlockTop < ScrollTop)
                {
                    newBlockTop = ScrollTop;
                }
                //Adjust the top pos, if lower than the end bottom 
                if (newBlockTop > ScrollTop + ScrollLength - BlockLength)
                {
                    newBlockTop = ScrollTop + ScrollLength - BlockLength;
                }

                //set new bar's top location and stackpanel's top location
                MoveBar( newBlockTop - ScrollTop, 0);
                MoveStackPanel(-1 * TrueStackLength * BlockTop / ScrollLength);
            }
        }
        /// <summary>
        /// While a content drag is active, moves the content with the pointer and sets the margin
        /// and thumb directly instead of calling MoveStackPanel and MoveBar. An exception raised
        /// during a move is caught and dropped, leaving the last position.
        /// </summary>
        void ScrollView_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (IsDragging_scrollview == true)
                {
                    Point MousePos = e.GetPosition(ScrollViewerGrid);
                    //set immediately
                    if (TrueStackLength != 0)
                    {
                        // Shifts the margin by the pointer's travel and converts the result to a
                        // thumb offset, so the clamp on the thumb also bounds the content.
                        // Example: margin -150, pointer down 30, track 200 and content 600 give
                        // 120*200/600 = 40. The margin then becomes -600*40/200 = -120.
                        double newMargin = (-1 * ( StackPanel.Margin.Top + MousePos.Y - MouseStart.Y)) * ScrollLength / TrueStackLength;
                        if( newMargin < 0 )
                        {
                            newMargin = 0;
                        }
                        if(newMargin > ScrollLength - BlockLength)
                        {
                            newMargin = ScrollLength - BlockLength;
                        }

                        NewMargin = StackPanel.Margin;
                        NewMargin.Top = (-1) * TrueStackLength * newMargin / ScrollLength;

                        StackPanel.Margin = NewMargin;

                        
                        // Repeats MoveBar's placement inline, without resizing ScrollBar2.
                        BlockTop = newMargin;
                        //higher than top
                        if (BlockTop < 0)
                        {
                            BlockTop = 0;
                        }   

                        //Adjust the top pos, if lower than the end bottom 
                        if (BlockTop > ScrollLength - BlockLength)
                        {
                            BlockTop = ScrollLength - BlockLength;
                        }
                        Canvas.SetTop(ScrollBar1, BlockTop + ScrollTop - 3.5);
                        Canvas.SetTop(ScrollBar2, BlockTop + ScrollTop);
                        ScrollBack2Up.Height = BlockTop; //set middle back up back image's height
                        Canvas.SetTop(ScrollBack2Down, BlockTop + ScrollTop + BlockLength);
                        Canvas.SetTop(ScrollBar3, BlockTop + ScrollTop + BlockLength - 0.5);

                        double heightTmp = ScrollLength - BlockTop - BlockLength;
                        if (heightTmp < 0)
                        {
                            ScrollBack2Down.Height = 0;
                        }
                        else
                        {
                            ScrollBack2Down.Height = heightTmp; //set middle back down back image's height
                        }
                        // Resetting the start point makes each move use only the travel since the
                        // previous move.
                        MouseStart = MousePos;
                    }
                }
            }
            catch
            {

            }
        }
		void ScrollBlock_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
		}
		void ScrollBlock_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
		}
		/// <summary>
		/// Starts a thumb drag: records the press point and the thumb's canvas position, then
		/// captures the mouse so moves keep arriving after the pointer leaves the thumb.
		/// </summary>
		void ScrollBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Image tmpImage = sender as Image;
            MouseStart = e.GetPosition(ScrollViewerGrid);

            ButtonStart.X = Canvas.GetLeft(tmpImage);
            ButtonStart.Y = Canvas.GetTop(tmpImage);
            IsDragging = true;
			tmpImage.CaptureMouse();
		}
		/// <summary>
		/// A content drag starts only for presses left of the 22-pixel bar column; presses on the
		/// bar just record MouseStart.
		/// </summary>
		void ScrollView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
            MouseStart = e.GetPosition(ScrollViewerGrid);
            if (MouseStart.X < PanelWidth - 22)//avoid dragging when draging the scrollBar
			{
				IsDragging_scrollview = true;
			}
		}
		
		void ScrollBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			Image tmpImage = sender as Image;
			IsDragging = false;
			tmpImage.ReleaseMouseCapture();
		}
		/// <summary>
		/// Any left-button release over the grid ends a content drag, and so does the pointer
		/// leaving the grid.
		/// </summary>
		void ScrollView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			IsDragging_scrollview = false;
		}
		void ScrollView_MouseLeave(object sender, MouseEventArgs e)
		{
			IsDragging_scrollview = false;
		}
		/// <summary>
		/// Pages by PanelHeight toward the clicked side: a press on ScrollBack2Up scrolls up, and
		/// any other sender scrolls down. As with the arrows, it pages once at once, then attaches
		/// Time_Tick to repeat while held.
		/// </summary>
		void ScrollBlank_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Image tmpImage = sender as Image;
            if (IsAttachFunction == false && UnitMove == 0)
            {
                CurrentImage = tmpImage;
                if (tmpImage == ScrollBack2Up)
                {
                    MoveStackPanel(StackPanel.Margin.Top + PanelHeight);
                    MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                    //unitMove indicate clicked ScrollBack2Up
                    UnitMove = PageUp;
                }
                else
                {
                    MoveStackPanel(StackPanel.Margin.Top - PanelHeight);
                    MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                    //unitMove indicate  clicked downStroll
                    UnitMove = PageDown;
                }
                UpdateTimer.Tick += new EventHandler(Time_Tick);
                IsAttachFunction = true;//set attaching function
                CountPage = MaxCount;
            }
			tmpImage.CaptureMouse();
		}
		/// <summary>
		/// Ends only a track-page hold, so releasing over the track cannot end an arrow hold.
		/// </summary>
		void ScrollBlank_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			Image tmpImage = sender as Image;
            //clear attaching function
            if (IsAttachFunction == true)
            {
                if (UnitMove == PageUp || UnitMove == PageDown)
                {
                    UpdateTimer.Tick -= new EventHandler(Time_Tick);
                    IsAttachFunction = false;
                    UnitMove = 0;
                }
            }
			tmpImage.ReleaseMouseCapture();
		}
        #endregion
        #region Callout CalloutScroll
        /// <summary>
        /// Repeats one step of the action named by UnitMove; the timer calls it only while a hold
        /// has attached it.
        /// </summary>
        void Time_Tick(object sender, EventArgs e)
        {

            switch (UnitMove)
            {
                case 1://if clicked ScrollBack2Up
                    {
                        // Capture is dropped around the IsMouseOver test and taken again. A step
                        // is therefore taken only while the pointer is over the pressed image, and
                        // moving off pauses the repeat without ending it.
                        CurrentImage.ReleaseMouseCapture();
                        if (CurrentImage.IsMouseOver)
                        {
                            MoveStackPanel(StackPanel.Margin.Top + PanelHeight);
                            MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                        }                        
                        CurrentImage.CaptureMouse();
                        break;
                    }
                case 2://if clicked ScrollBackDown
                    {
                        CurrentImage.ReleaseMouseCapture();
                        if (CurrentImage.IsMouseOver)
                        {
                            MoveStackPanel(StackPanel.Margin.Top - PanelHeight);
                            MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                        }
                        CurrentImage.CaptureMouse();
                        break;
                    }
                case 3://if clicked ScrollBarUp
                    {
                        CurrentImage.ReleaseMouseCapture();
                        if (CurrentImage.IsMouseOver)
                        {
                            // The up arrow shows its pressed image while the pointer is over it
                            // and its resting image while the pointer is off.
                            new SetImgBinding(UpButtonSource[1], CurrentImage);
                            MoveStackPanel(StackPanel.Margin.Top + Movement);
                            MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                        }
                        else
                        {
                            new SetImgBinding(UpButtonSource[0], CurrentImage);
                        }
                        CurrentImage.CaptureMouse();
                        break;
                    }
                case 4://if clicked ScrollBarDown
                    {
                        CurrentImage.ReleaseMouseCapture();
                        if (CurrentImage.IsMouseOver)
                        {
                            new SetImgBinding(DownButtonSource[1], CurrentImage);
                            MoveStackPanel(StackPanel.Margin.Top - Movement);
                            MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                        }
                        else
                        {
                            new SetImgBinding(DownButtonSource[0], CurrentImage);
                        }
                        CurrentImage.CaptureMouse();
                        break;
                    }
                // Key holds repeat with no pointer test.
                case 5://page up
                    {
                        MoveStackPanel(StackPanel.Margin.Top + PanelHeight);
                        MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                        break;
                    }
                case 6://page down
                    {
                        MoveStackPanel(StackPanel.Margin.Top - PanelHeight);
                        MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                        break;
                    }
                case 7://up key
                    {
                        MoveStackPanel(StackPanel.Margin.Top + Movement);
                        MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                        break;
                    }
                case 8://down key
                    {
                        MoveStackPanel(StackPanel.Margin.Top - Movement);
                        MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                        break;
                    }

            }
        }
        /// <summary>
        /// Page Down and Page Up (Key.Next and Key.Prior) move by PanelHeight, and the arrow keys
        /// by Movement. Each key moves once at once, then attaches Time_Tick to repeat while held.
        /// Autorepeat key-downs find UnitMove set and do nothing, so the timer sets the repeat
        /// rate. IsAttachFunction stays false here, which lets OnKeyUp tell a key hold from a mouse
        /// hold.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);
            switch (args.Key)
            {
                case Key.Next://page down
                    {
                        if (IsAttachFunction == false && UnitMove == 0)
                        {
                            MoveStackPanel(StackPanel.Margin.Top - PanelHeight);
                            MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                            UnitMove = KeyPageDown;
                            CountPage = 2; // make only any time be moved
                            UpdateTimer.Tick += new EventHandler(Time_Tick);
                        }
                        break;
                    }
                case Key.Prior://page up
                    {
                        if (IsAttachFunction == false && UnitMove == 0)
                        {
                            MoveStackPanel(StackPanel.Margin.Top + PanelHeight);
                            MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                            UnitMove = KeyPageUp;
                            CountPage = 2; // make only any time be moved
                            UpdateTimer.Tick += new EventHandler(Time_Tick);
                        }
                        break;
                    }
                case Key.Down://down key
                    {
                        if (IsAttachFunction == false && UnitMove == 0)
                        {
                            MoveStackPanel(StackPanel.Margin.Top - Movement );
                            MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                            UnitMove = KeyDownLength;
                            CountPage = 1; // make only any time be moved
                            UpdateTimer.Tick += new EventHandler(Time_Tick);
                        }
                        break;
                    }
                case Key.Up://up key
                    {
                        if (IsAttachFunction == false && UnitMove == 0)
                        {

                            MoveStackPanel(StackPanel.Margin.Top + Movement);
                            MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
                            UnitMove = KeyUpLength;
                            CountPage = 1; // make only any time be moved
                            UpdateTimer.Tick += new EventHandler(Time_Tick);
                        }
                        break;
                    }
                case Key.Right:
                    {
                        break;
                    }
            }
            // Focus moves back to ScrollViewerCanvas after every key, whether or not it was
            // handled.
            ScrollViewerCanvas.Focus();
        }
        /// <summary>
        /// Ends a key hold. The keys are handled in pairs: releasing Page Up also ends a Page Down
        /// hold, and releasing either arrow key ends either arrow hold.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs args)
        {
            base.OnKeyUp(args);
            switch (args.Key)
            {
                case Key.Next://page down
                    {
                        if (IsAttachFunction == false)
                        {
                            if (UnitMove == KeyPageDown || UnitMove == KeyPageUp)
                            {
                                UnitMove = 0;
                                UpdateTimer.Tick -= new EventHandler(Time_Tick);
                            }
                        }              
                        break;
                    }
                case Key.Prior://page up
                    {
                        if (IsAttachFunction == false)
                        {
                            if (UnitMove  == KeyPageDown || UnitMove == KeyPageUp)
                            {
                                UnitMove = 0;
                                UpdateTimer.Tick -= new EventHandler(Time_Tick);
                            }
                        }                       
                        break;
                    }
                case Key.Down://down key
                    {
                        if (IsAttachFunction == false)
                        {
                            if (UnitMove == KeyDownLength || UnitMove == KeyUpLength)
                            {
                                UnitMove = 0;
                                UpdateTimer.Tick -= new EventHandler(Time_Tick);
                            }
                        }
                        break;
                    }
                case Key.Up://up key
                    {
                        if (IsAttachFunction == false)
                        {
                            if (UnitMove == KeyDownLength || UnitMove == KeyUpLength)
                            {
                                UnitMove = 0;
                                UpdateTimer.Tick -= new EventHandler(Time_Tick);
                            }
                        }                                                 
                        break;
                    }
                case Key.Right:
                    {
                        break;
                    }
            }
            ScrollViewerCanvas.Focus();
        }
        /// <summary>
        /// Each wheel event scrolls 30 pixels (three Movement steps) in the direction of Delta's
        /// sign, whatever its size.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Delta > 0)
            {
                MoveStackPanel(StackPanel.Margin.Top + 3 * Movement);
                MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);

            }
            else
            {
                MoveStackPanel(StackPanel.Margin.Top - 3 * Movement);
                MoveBar((-1) * StackPanel.Margin.Top / TrueStackLength * ScrollLength, 0);
            }
        }

        //add element(control) to the panel
        public void addToScrollViewer(UIElement element)
        {
            // Appends to the scrolled content; the stack panel's resulting size change reaches
            // OnPanelSizeChange, which updates the thumb.
            this.StackPanel.Children.Add(element);
        }
        public void removeFromScrollViewer(UIElement element)
        {
            this.StackPanel.Children.Remove(element);
        }
        public void removeAllFromScrollViewer()
        {
            // After clearing, the panel no longer overflows, so OnPanelSizeChange hides the thumb
            // and arrows on the next resize.
            this.StackPanel.Children.Clear();
        }
        #endregion


        #endregion
    }
}
