using System.ComponentModel;
using System.Windows;
using AlviVik.XAMLUtilities;
using AdventureTools.Core.ViewModel;

namespace AdventureTools.App
{
	public partial class MainWindow : Window
	{
		public MainWindow(ApplicationViewModel application)
		{
			InitializeComponent();
			this.application = application;
			Content = new ApplicationView(application);
		}

		readonly ApplicationViewModel application;

		/// <summary>
		/// The current screen may refuse (an edit asks whether to save); otherwise the data and the
		/// settings are saved.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			bool? save = null;
			if (application.CurrentState is IState state && !state.ConfirmClose(ref save))
			{
				e.Cancel = true;
				return;
			}
			application.Save();
			AdventureTools.Core.Properties.Settings.Default.Save();
		}

		protected override void OnDrop(DragEventArgs e)
		{
			base.OnDrop(e);
			if (e.Data.GetData(DataFormats.FileDrop) is string[] files)
			{
				application.AcceptFileDrop(files);
			}
		}
	}
}
