using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;

namespace AlviVik.XAMLUtilities
{
	/// <summary>example of using this class to show a dialog
	/// <code>
	/// var vm = new FileNotFoundViewModel(this.Model, SimpleFile, ContentFile);
	/// PopupWindow.ShowDialog(vm);
	/// </code>
	/// </summary>
	public class PopupWindow : Window
	{
		#region dllimports
		/// <summary>
		/// (int)ResizeWindowMode is added to SC_SIZE, so the enum values must match the border
		/// codes the system reads with SC_SIZE.
		/// </summary>
		private const int WM_SYSCOMMAND = 0x112;
		private const int SC_SIZE = 0xF000;
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		#endregion dllimports

		#region private fields
		private HwndSource hwndSource;
		#endregion private fields

		#region Public Fields
		public static readonly DependencyProperty ResizeWindowModeProperty;
		#endregion Public Fields

		#region  Resize cursors
		/// <summary>
		/// there is a bug in Cursors.Arrow with higher display settings, so no cursor is set for None
		/// </summary>
		private static Cursor[] ResizeCursors = { null, Cursors.SizeWE,
			Cursors.SizeWE,
			Cursors.SizeNS,
			Cursors.SizeNWSE,
			Cursors.SizeNESW,
			Cursors.SizeNS ,
			Cursors.SizeNESW,
			Cursors.SizeNWSE  };
		#endregion Resize cursors
		static PopupWindow()
		{
			ResizeWindowModeProperty = DependencyProperty.RegisterAttached("ResizeWindowMode",
				typeof(ResizeWindowMode), typeof(PopupWindow),
				new UIPropertyMetadata(ResizeWindowMode.None, ResizeWindowModeChanged));

			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
				typeof(PopupWindow), new FrameworkPropertyMetadata(typeof(PopupWindow)));
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
			// The handle exists only from here on. Resize clicks before this point have no
			// hwndSource to send to.
			this.hwndSource = (HwndSource)PresentationSource.FromVisual(this);
		}

		/// <summary>
		/// for the self hosted dialog to use another dialogshowing technique  e.g modaldialog
		/// </summary>
		public static event Action<PopupWindow> ShowDialogOverride;

		/// <summary>
		/// call to show a modal dialog
		/// </summary>
		public static bool? ShowDialog(PopupView view)
		{

			//no properties binding here, as you might bind te dynamicresources

			var window = new PopupWindow()
			{
				WindowStartupLocation = WindowStartupLocation.CenterOwner,
				Owner = Application.Current.MainWindow,
				ShowInTaskbar = false
			};

			//set the defaults, for Content=null you may size 
			//your content with the ControlTemplate's Style
			if (view.SizeToContent == System.Windows.SizeToContent.Manual)
			{
				// This applies only with manual sizing. For example, a 1200x800 main window gives
				// a 600x600 popup.
				window.Width = Application.Current.MainWindow.ActualWidth * 0.5;
				window.Height = Application.Current.MainWindow.ActualHeight * 0.75;
			}

			//Style is updated only after the Content has been set!!!

			if (view.WindowStyleKey != null)
			{
				// A resource reference, rather than a fixed style, keeps the window following
				// later changes to that key.
				window.SetResourceReference(StyleProperty, view.WindowStyleKey);
			}

			// The result stays null unless Close runs with a parameter. An IConvertible parameter
			// is converted to bool, and any other non-null parameter means true.
			bool? result = null;

			window.CommandBindings.Add(new CommandBinding(ApplicationCommands.Close,
				delegate(object sender, ExecutedRoutedEventArgs e)
				{
					if (e.Parameter != null)
					{
						if (e.Parameter is IConvertible)
							window.DialogResult = result = System.Convert.ToBoolean(e.Parameter);
						else window.DialogResult = result = true;
					}

					window.Close();
				}));

			window.DataContext = view;

			// The handler shows the window instead. The result is read as soon as the handler
			// returns, so it holds a value only if Close ran by then.
			if (ShowDialogOverride != null)
				ShowDialogOverride(window);
			else
				window.ShowDialog();

			return result;
		}

		/// <summary>
		/// non modal showdialog 
		/// </summary>
		public static void ShowDialog(PopupView view, Action<bool?> completed)
		{
			// This is queued on the dispatcher so the caller returns first. The completed callback
			// gets the result after the dialog closes, and it may be null.
			Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
				{
					var result = ShowDialog(view);

					if (completed != null)
						completed(result);
				}));
		}

		/// <summary>
		/// tell the <see cref="PopupWindow"/> from which border you want to resize it
		/// </summary>
		public static ResizeWindowMode GetResizeWindowMode(DependencyObject obj)
		{
			return (ResizeWindowMode)obj.GetValue(ResizeWindowModeProperty);
		}

		/// <summary>
		/// tell the <see cref="PopupWindow"/> from which border you want to resize it
		/// </summary>
		public static void SetResizeWindowMode(DependencyObject obj, ResizeWindowMode value)
		{
			obj.SetValue(ResizeWindowModeProperty, value);
		}
		/// <summary>
		/// This runs for any element that carries the attached property, usually the resize borders
		/// in the window's template.
		/// </summary>
		private static void ResizeWindowModeChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var resizeWindowMode = (ResizeWindowMode)e.NewValue;
			var element = sender as FrameworkElement;
			element.Cursor = ResizeCursors[(int)resizeWindowMode];

			//fix binding update bug
			element.MouseLeftButtonDown -= handle_MouseLeftButtonDown;

			if (resizeWindowMode == ResizeWindowMode.None) return;

			element.MouseLeftButtonDown += handle_MouseLeftButtonDown;
		}
		/// <summary>
		/// The element must sit inside a PopupWindow whose source is initialized. WM_SYSCOMMAND
		/// hands dragging to the system's sizing loop from that border.
		/// </summary>
		static void handle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var element = sender as FrameworkElement;
			var resizeWindowMode = GetResizeWindowMode(element);

			//get the parent PopupWindow (as resize borders are in the ControlTemplate)
			var window = Window.GetWindow(element) as PopupWindow;

			//use HwndSource to resize the window
			SendMessage(window.hwndSource.Handle, WM_SYSCOMMAND,
				(IntPtr)(SC_SIZE + (int)resizeWindowMode), IntPtr.Zero);
		}
	}
}
