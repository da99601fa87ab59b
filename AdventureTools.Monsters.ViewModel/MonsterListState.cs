using AlviVik.XAMLUtilities;
using AdventureTools.Core;
using AdventureTools.Core.ViewModel;
using AdventureTools.Monsters;
using Microsoft.Win32;

namespace AdventureTools.Monsters.ViewModel
{
	/// <summary>
	/// The monster list screen: browses and filters every monster, and hosts their editing
	/// (MonsterEditSelectionState) as its current state.
	/// </summary>
	public class MonsterListState : ContentSelectionApplicationState, IHasIcon
	{
		public MonsterListState()
		{
			ViewID = "MonsterList";
			StateHeader = "Monsters";
			StateDescription = "Browse, filter and edit monsters";
			Icon = new IconView(IconKeys.MonsterListIconKey);
		}

		object icon;
		public object Icon
		{
			get { return icon; }
			set { UpdatePropertyValue(nameof(Icon), ref icon, value); }
		}

		// Kept, so that the selection survives an edit: editing replaces the current state, and
		// the list is put back when it ends.
		ContentSelectionState browse;
		FilterableList monsters;

		protected override void PopulateDefaultCurrentState()
		{
			if (browse == null)
			{
				browse = new ContentSelectionState { ViewID = "MainContentSelection", Owner = this };
				monsters = new FilterableList
				{
					List = new GridViewModel("Monsters", ModelRoots<MonsterData>.Instance.GetData<Monster>().GetViewModel<MonsterView>(browse))
					{
						Owner = browse,
						ViewCreator = CreateListView,
						CreateGridView = MonsterView.CreateMonsterListGrid,
						SettingName = "MonsterList",
						// Monsters are added through New Monster and removed one at a time through Delete.
						AllowAdd = false,
						AllowReset = false,
					},
					Filter = new MonsterFilter(),
				};
				InitializeMainObjectList(this, monsters, "Delete Monster", "Edit Monster");

				// The left pane must be in place before the tracker is set.
				browse.LeftPane = CreateLeftPane();
				browse.MiddlePane = new SummaryView();
				browse.StateTracker = monsters;
				browse.Commands.Add(new CommandView(NewMonsterCommand));
				browse.Commands.Add(new CommandView(monsters.List.EditCommand) { Name = "Edit", Description = "Edit Monster", UseOwnerStateParameter = true, Owner = browse });
				browse.Commands.Add(new CommandView(new PrintPreviewCommand { Owner = browse }));
				browse.Commands.Add(new CommandView(new DelegateCommand<MonsterView>
				{
					Name = "Export",
					Description = "Export the monster to a file",
					Icon = new IconView(StandardIconKeys.DefaultIconKey),
					CanExecute = monster => monster != null,
					Execute = Export,
				}) { UseOwnerStateParameter = true, Owner = browse });
			}
			CurrentState = browse;
		}

		DelegateCommand newMonsterCommand;
		/// <summary>
		/// Shows this screen and opens the editor on a new monster: from the list and from the start
		/// screen alike.
		/// </summary>
		public DelegateCommand NewMonsterCommand
		{
			get
			{
				return newMonsterCommand ?? (newMonsterCommand = new DelegateCommand
				{
					Name = "New Monster",
					Description = "Create a new monster",
					Icon = new IconView(IconKeys.AddMonsterKey),
					Execute = p =>
					{
						this.GetOwner<ApplicationViewModel>().CurrentState = this;
						NewMonster();
					},
				});
			}
		}

		/// <summary>
		/// Opens the editor on a new monster. It is edited as a copy, so that it joins the monster
		/// list under a new ID and leaves it again when the edit ends unsaved.
		/// </summary>
		public void NewMonster()
		{
			// The list screen owns the new monster's view, so it is built first.
			if (browse == null)
			{
				PopulateDefaultCurrentState();
			}
			var view = new MonsterView { Owner = browse, ParentList = monsters.List.Model as System.Collections.IList };
			view.Model = (Monster)ListHelpers.CreateNewObject(view, null);
			monsters.List.EditCopyCommand.Execute(view);
		}

		static void Export(MonsterView monster)
		{
			var dialog = new SaveFileDialog
			{
				FileName = monster.DefaultFilename,
				DefaultExt = monster.DefaultExtension,
				Filter = string.Format("Monster files (*{0})|*{0}", monster.DefaultExtension),
			};
			if (dialog.ShowDialog() == true)
			{
				monster.Export(dialog.FileName);
			}
		}
	}
}
