namespace AlviVik.XAMLUtilities
{
	using System.Linq;
	using System.Linq.Expressions;
	using System.Printing;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Markup;
	using System.Windows.Threading;
	using System.Windows.Xps;
	using Microsoft.Win32;

	public class PrintPreviewCommand : CommandBase<object, IHaveState>
	{
		public static ResourceKey PrintPreviewIconKey;

		static PrintPreviewCommand()
		{
			PrintPreviewIconKey = new ComponentResourceKey(typeof(PrintPreviewCommand), 0);

			OwnerProperty.AddPropertyStores
			(
				typeof(PrintPreviewCommand),
				new ListenForPropertyChangedAttribute("CurrentState"),
				new ListenForPropertyChangedAttribute("Model")
			);
		}

		public PrintPreviewCommand()
		{
			Icon = new IconView(PrintPreviewIconKey);
			Name = Description = "Print";
		}

		/// <summary>
		/// CanExecuteOverride depends on the owner's Model and CurrentState through
		/// GetObjectToPrint, so a change to either re-raises CanExecuteChanged.
		/// </summary>
		protected void Owner_CurrentStateChanged()
		{
			FireCanExecuteChanged();
		}

		protected void Owner_ModelChanged()
		{
			FireCanExecuteChanged();
		}

		protected override void ExecuteOverride(object parameter)
		{
			var curDir = System.Environment.CurrentDirectory;
			var objectToPrint = GetObjectToPrint(parameter);

			PrintDocumentImageableArea area = null;
			// CreateXpsDocumentWriter shows the print dialog and returns null when it is
			// cancelled. The working directory is put back afterwards, so the dialog cannot leave
			// it changed.
			var writer = PrintQueue.CreateXpsDocumentWriter(GeneralHelpers.GetName(objectToPrint), ref area);
			System.Environment.CurrentDirectory = curDir;
			if (writer != null && area != null)
			{
				// Each margin is the printer's unprintable border on that side, but at least 25.
				// For example, media 816 wide with origin 48 and extent 720 gives left 48 and
				// right 816 - 768 = 48, while an origin of 10 gives 25.
				var minMargin = 25;
				var margin = new Thickness
				(
					System.Math.Max(area.OriginWidth, minMargin),
					System.Math.Max(area.OriginHeight, minMargin),
					System.Math.Max(area.MediaSizeWidth - (area.OriginWidth + area.ExtentWidth), minMargin),
					System.Math.Max(area.MediaSizeHeight - (area.OriginHeight + area.ExtentHeight), minMargin)
				);

				if (objectToPrint is ICreateSummary)
				{
					// The column width passed in is the extent less both side margins, matching
					// the padding applied to the pages below.
					var p = ObjectExport.GetExportDocument((ICreateSummary)objectToPrint, new SummaryOptions(SummaryMode.Export), area.ExtentWidth - margin.Left - margin.Right);

					var paginator = ((IDocumentPaginatorSource)p).DocumentPaginator;
					paginator.PageSize = new Size(area.ExtentWidth, area.ExtentHeight);

					p.PagePadding = margin;
					p.ColumnGap = 20;
					writer.Write(paginator);
					return;
				}

				var presenter = BuildStandaloneVisual(objectToPrint);
				var doc = new DockPanel();

				// The Body of the complete document
				var copyright = new TextBlock { FontSize = 8, Text = ObjectExport.CopyrightText, TextWrapping = TextWrapping.Wrap };
				DockPanel.SetDock(copyright, Dock.Bottom);
				doc.Children.Add(copyright);

				doc.Children.Add(presenter);

				// The panel is in no window, so it must be measured and arranged here before the
				// writer can render it.
				PrepareStandaloneVisual(doc, area.ExtentWidth, area.ExtentHeight);
				writer.Write(doc);
			}
		}
		protected override bool CanExecuteOverride(object parameter)
		{
			return GetObjectToPrint(parameter) != null;
		}

		private object GetObjectToPrint(object parameter)
		{
			// A non-null parameter wins. Otherwise an IWrapperViewModel owner's Model is tried
			// before the owner's CurrentState, and no owner gives null, which disables the
			// command.
			if (parameter != null)
				return parameter;

			object objectToPrint = null;
			var adaptor = Owner as IWrapperViewModel;
			if (adaptor != null)
			{
				objectToPrint = adaptor.Model;
			}
			if (objectToPrint == null && Owner != null)
			{
				objectToPrint = Owner.CurrentState;
			}
			return objectToPrint;
		}

		public static ContentPresenter BuildStandaloneVisual(object obj)
		{
			return new ContentPresenter
			{
				ContentTemplateSelector = new DictionaryTemplateSelector { Source = new System.Uri("SummaryTemplates.xaml", System.UriKind.Relative) },
				Content = obj
			};
		}
		public static void PrepareStandaloneVisual(FrameworkElement element, double width, double height)
		{
			element.Margin = new Thickness(24.0);
			element.Measure(new Size(width, height));
			element.Arrange(new Rect(0, 0, element.DesiredSize.Width, element.DesiredSize.Height));
		}
	}
}
