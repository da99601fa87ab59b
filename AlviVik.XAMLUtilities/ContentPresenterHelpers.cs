/*
 * Exposes ContentPresenter's own ContentTemplateSelector property through static Get/Set
 * accessors, the pattern XAML uses for attached properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlviVik.XAMLUtilities
{
	public static class ContentPresenterHelpers
	{
		#region ContentTemplateSelectorProperty

		/// <summary>
		/// Reuses ContentPresenter's property identifier instead of registering a new one.
		/// </summary>
		public static readonly DependencyProperty ContentTemplateSelectorProperty =
			ContentPresenter.ContentTemplateSelectorProperty;

		public static DataTemplateSelector GetContentTemplateSelector(this ContentPresenter obj)
		{
			return obj.ContentTemplateSelector;
		}

		public static void SetContentTemplateSelector(this ContentPresenter obj, DataTemplateSelector value)
		{
			obj.ContentTemplateSelector = value;
		}

		#endregion
	}
}
