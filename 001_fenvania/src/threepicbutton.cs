/*
 * Defines a Button with three brush dependency properties for its normal, mouse-over and pressed
 * backgrounds. Each is marked to inherit down the element tree and to trigger a redraw on change.
 * ButtonImagePath stores a skin path and passes it to SetThreePicBtnBinding, and ButtonContent
 * forwards to Content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace fenvania
{
	/// <summary>
	/// ThreePicButton.xaml 的交互逻辑
	/// </summary>
	public partial class ThreePicButton : Button
	{
		public ThreePicButton()
		{
			InitializeComponent();
		}

		//使用依赖属性增加自定义背景属性
		public static readonly DependencyProperty NormalBackgroundProperty =
			DependencyProperty.Register("NormalBackground", typeof(Brush), typeof(ThreePicButton),
			   new FrameworkPropertyMetadata
			   {
				   Inherits = true,
				   AffectsRender = true
			   });

		/// <summary>
		/// Plain wrapper; XAML and bindings set the dependency property directly, so any logic
		/// added here would be skipped.
		/// </summary>
		public Brush NormalBackground
		{
			get { return (Brush)GetValue(NormalBackgroundProperty); }
			set { SetValue(NormalBackgroundProperty, value); }
		}

			
		public static readonly DependencyProperty MouseOverBackgroundProperty =
			DependencyProperty.Register("MouseOverBackground", typeof(Brush), typeof(ThreePicButton),
			   new FrameworkPropertyMetadata
			   {
				    Inherits = true,
               AffectsRender = true
			   });

		public Brush MouseOverBackground
		{
			get { return (Brush)GetValue(MouseOverBackgroundProperty); }
			set { SetValue(MouseOverBackgroundProperty, value); }
		}

		public static readonly DependencyProperty PressedBackgroundProperty =
			DependencyProperty.Register("PressedBackground", typeof(Brush), typeof(ThreePicButton),
			   new FrameworkPropertyMetadata
			   {
				   Inherits = true,
				   AffectsRender = true
			   });

		public Brush PressedBackground
		{
			get { return (Brush)GetValue(PressedBackgroundProperty); }
			set { SetValue(PressedBackgroundProperty, value); }
		} 		

		private string buttonImagePath;

		/// <summary>
		/// A skin-table path that gives the normal, mouse-over and pressed looks alike, with the
		/// button_threepic style.
		/// </summary>
		public string ButtonImagePath
		{
			get { return buttonImagePath; }
			set
			{
				buttonImagePath = value;
				// Runs on every assignment, even of the same path, because there is no change
				// check.
				new SetThreePicBtnBinding(this, value, value, value);
			}
		}

		/// <summary>
		/// Reads and writes Content itself, so the two never differ.
		/// </summary>
		public object ButtonContent
		{
			get { return Content; }
			set { Content = value; }
		}
	}
}
