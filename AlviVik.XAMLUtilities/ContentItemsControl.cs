using System.Windows;
using System.Windows.Controls;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Standard ItemsControl, but all items are ContentControls
	/// </summary>
	public class ContentItemsControl : ItemsControl
	{
		protected override DependencyObject GetContainerForItemOverride()
		{
			return new ContentControl();
		}

		/// <summary>
		/// Items that are already ContentControls are used as their own containers; every other
		/// item gets wrapped in a new ContentControl.
		/// </summary>
		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			return (item is ContentControl);
		}
	}

}
