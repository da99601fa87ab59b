using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using AlviVik.XAMLUtilities;

namespace AdventureTools.App
{
	/// <summary>
	/// Finds the application resource stored under the bound key (an icon's resource key).
	/// </summary>
	public class ResourceKeyConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value == null ? null : Application.Current?.TryFindResource(value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}

	/// <summary>
	/// Shows a summary view model as a flow document; the parameter names the SummaryMode.
	/// </summary>
	public class SummaryDocumentConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var summary = value as ICreateSummary;
			if (summary == null)
				return null;
			var mode = parameter == null ? SummaryMode.Summary : (SummaryMode)Enum.Parse(typeof(SummaryMode), parameter.ToString());
			return new FlowDocument(summary.GetSummaryBlock(new SummaryOptions(mode)));
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
