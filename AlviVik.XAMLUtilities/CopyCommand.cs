using System.Collections.Generic;
using System.Windows;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Copies the parameter to the clipboard in the chosen Formats, laid out at Width.
	/// </summary>
	public class CopyCommand : CommandBase<object>
	{
		private readonly List<string> formats = new List<string>();

		public double Width { get; set; }

		public ICollection<string> Formats
		{
			get { return formats; }
		}

		protected override bool CanExecuteOverride(object parameter)
		{
			return parameter != null;
		}

		protected override void ExecuteOverride(object parameter)
		{
			Clipboard.SetDataObject(ObjectExport.PrepareDataObject(parameter, Width, Formats), true);
		}
	}
}
