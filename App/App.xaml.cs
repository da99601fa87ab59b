using System;
using System.Resources;
using System.Windows;
using AlviVik.XAMLUtilities;
using AdventureTools.Core;
using AdventureTools.Core.ViewModel;
using AdventureTools.Monsters;
using AdventureTools.Monsters.ViewModel;
using ApplicationUpdate.Client;

namespace AdventureTools.App
{
	public partial class App : ApplicationBase
	{
		static readonly Guid ApplicationGuid = new Guid("5d2c6f0e-8a41-4b7e-9f63-2e1a7c4b9d10");

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);
			// The base closes the single-instance mutex when another instance runs, and shuts down.
			if (SingleInstanceMutex != null && SingleInstanceMutex.SafeWaitHandle.IsClosed)
			{
				return;
			}

			// Set before any model root copies the global configuration: official data is read
			// from Data/ through the decrypting loader.
			ModelRoot.GlobalConfig.StreamSource = new EncryptedFileStreamLoader(ApplicationGuid, ModelRoot.GlobalConfig.OriginalStreamSource);
			ModelRoots<CoreData>.EnsureInstance();
			ModelRoots<MonsterData>.EnsureInstance();

			InfoView.InfoResourceManager = new ResourceManager("AdventureTools.App.InfoPages", typeof(App).Assembly);
			// The same pages pop up once per run when their screen is first shown.
			InfoPopupView.InfoPopupResourceManager = InfoView.InfoResourceManager;
			OptionsScreen.OptionsResourceManager = new ResourceManager("AdventureTools.App.Options", typeof(App).Assembly);

			// Registering also installs the model-to-view-model coercion of content.
			ViewModel.RegisterViewModelFactory(typeof(string), new StringViewFactory());
			ViewModel.RegisterViewModelFactory(typeof(Monster), new ViewModelTypeFactory<MonsterView>());
			ViewModel.RegisterViewModelFactory(typeof(MonsterPower), new ViewModelTypeFactory<MonsterPowerView>());
			ViewModel.RegisterViewModelFactory(typeof(MonsterTrait), new ViewModelTypeFactory<MonsterTraitView>());

			// The main window is in place before the screens build their lists, which load through it.
			MainWindow = new MainWindow(new MonsterApplicationViewModel());
			MainWindow.Show();
		}
	}
}
