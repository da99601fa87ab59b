using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Allows the mouse wheel to bubble up to the Scroll Viewer when the Flow Document is scrolled to its limit.
	/// </summary>
	public class MouseFriendlyFlowDocumentScrollViewer : FlowDocumentScrollViewer
	{
		private ScrollViewer _contentHost;

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			_contentHost = GetTemplateChild("PART_ContentHost") as ScrollViewer;
		}

		protected override void OnMouseWheel(MouseWheelEventArgs e)
		{
			base.OnMouseWheel(e);
			if (_contentHost != null)
			{
				// With Ctrl held, the wheel zooms. The event is kept while zoom can still change
				// in the wheel's direction.
				if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
				{
					if (e.Delta > 0 && CanIncreaseZoom)
						return;

					if (e.Delta < 0 && CanDecreaseZoom)
						return;
				}
				else
				{
					if (e.Delta > 0)
					{
						// Wheel is changing the viewer's scroll-offset.

						if (_contentHost.VerticalOffset > 0 )
							return; // Viewer still has some scrolling to do 
					}
					else
					{
						if (_contentHost.VerticalOffset < _contentHost.ScrollableHeight)
							return; // Viewer still has some scrolling to do 
					}
				}
			}
			// This is reached only when the inner viewer cannot scroll or zoom any further that
			// way. Clearing Handled lets an outer ScrollViewer get the wheel.
			e.Handled = false; // let parent scroll viewer take the event 
		}
	}
}
