using System;
using System.IO;
using System.Linq;
using AlviVik.XAMLUtilities;
using AdventureTools.Core;
using AdventureTools.Core.ViewModel;
using AdventureTools.Monsters;

namespace AdventureTools.Monsters.ViewModel
{
	/// <summary>
	/// The monster program's application view model: the start screen's choices, the shared right
	/// pane, saving and file import.
	/// </summary>
	public class MonsterApplicationViewModel : ApplicationViewModel
	{
		public static PropertyUpdatePropertyData MonstersProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterApplicationViewModel), "Monsters");
		public static PropertyUpdatePropertyData PowersProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterApplicationViewModel), "Powers");
		public static PropertyUpdatePropertyData OptionsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterApplicationViewModel), "Options");

		/// <summary>
		/// OptionsScreen.OptionsResourceManager must be set before this runs.
		/// </summary>
		public MonsterApplicationViewModel()
		{
			ApplicationHeader = new ApplicationHeaderViewModel("Monsters");
			ViewID = "MonsterApplication";
			Monsters = new MonsterListState();
			Powers = new PowerLibraryState();
			Options = new OptionsScreen();

			// The holding pen and the options are plain views, so their buttons are built here;
			// the two screens give their own.
			StartScreenChoices = new ObservableList<CommandView>
			{
				Monsters.ChangeState,
				new CommandView(Monsters.NewMonsterCommand),
				Powers.ChangeState,
				new CommandView(ChangeStateCommand) { Parameter = HoldingPen, Name = HoldingPen.Name, Description = HoldingPen.Description, Icon = HoldingPen.Icon, ViewID = "ChangeState" },
				new CommandView(ChangeStateCommand) { Parameter = Options, Name = "Options", Description = "Options and credits", Icon = new IconView(IconKeys.OptionsCommandIconKey) },
			};
		}

		MonsterListState _Monsters;
		[OwnedObject]
		public MonsterListState Monsters
		{
			get { return MonstersProperty.GetPropertyValue(this, ref _Monsters); }
			set { MonstersProperty.UpdatePropertyValue(this, ref _Monsters, value); }
		}

		PowerLibraryState _Powers;
		[OwnedObject]
		public PowerLibraryState Powers
		{
			get { return PowersProperty.GetPropertyValue(this, ref _Powers); }
			set { PowersProperty.UpdatePropertyValue(this, ref _Powers, value); }
		}

		OptionsScreen _Options;
		[OwnedObject]
		public OptionsScreen Options
		{
			get { return OptionsProperty.GetPropertyValue(this, ref _Options); }
			set { OptionsProperty.UpdatePropertyValue(this, ref _Options, value); }
		}

		/// <summary>
		/// The buttons of the start screen, whose template reaches them through its Owner.
		/// </summary>
		public ObservableList<CommandView> StartScreenChoices { get; private set; }

		protected override TabbedStateView CreateRightPaneContent()
		{
			var tabs = new TabbedStateView { States = { InfoView, HoldingPen } };
			tabs.CurrentState = InfoView;
			return tabs;
		}

		/// <summary>
		/// Custom monsters. ModelRoot.Save writes only stored objects that are not official, and the
		/// core lists hold none, so saving CoreData writes nothing.
		/// </summary>
		public override void Save()
		{
			ModelRoots<MonsterData>.Instance.Save();
			ModelRoots<CoreData>.Instance.Save();
		}

		/// <summary>
		/// Imports the dropped monster files; other files are ignored.
		/// </summary>
		public override void AcceptFileDrop(string[] fileNames)
		{
			var monsterFiles = fileNames.Where(f => string.Equals(Path.GetExtension(f), ".monster", StringComparison.OrdinalIgnoreCase)).ToArray();
			foreach (var file in monsterFiles)
			{
				ModelRoots<MonsterData>.Instance.Import<Monster>(file);
			}
			if (monsterFiles.Length > 0)
			{
				Save();
			}
		}
	}
}
