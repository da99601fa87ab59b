using AlviVik.XAMLUtilities;
using AdventureTools.Core;
using AdventureTools.Core.ViewModel;
using AdventureTools.Monsters;

namespace AdventureTools.Monsters.ViewModel
{
	/// <summary>
	/// The power library: every monster's powers and traits in one filterable list, to read, copy
	/// or drag into a monster.
	/// </summary>
	public class PowerLibraryState : ApplicationState, IHasIcon
	{
		public PowerLibraryState()
		{
			ViewID = "PowerLibrary";
			StateHeader = "Power Library";
			StateDescription = "Browse the powers of every monster";
			Icon = new IconView(IconKeys.PowerListIconKey);
		}

		object icon;
		public object Icon
		{
			get { return icon; }
			set { UpdatePropertyValue(nameof(Icon), ref icon, value); }
		}

		/// <summary>
		/// Leaving the library clears its current state, so the list is gathered anew from every
		/// monster's body each time the library is opened.
		/// </summary>
		protected override void PopulateDefaultCurrentState()
		{
			var browse = new ContentSelectionState { ViewID = "Powers", Owner = this };
			var powers = new ObservableList<IMonsterComponentView>();
			foreach (var monster in ModelRoots<MonsterData>.Instance.GetData<Monster>())
			{
				foreach (var component in monster.BodyPowers)
				{
					IMonsterComponentView view = component is MonsterPower power ? (IMonsterComponentView)new MonsterPowerView(power) : new MonsterTraitView(component as MonsterTrait);
					view.Owner = browse;
					powers.Add(view);
				}
			}
			var list = new FilterableList
			{
				List = new ListViewModel(powers)
				{
					ViewCreator = ContentSelectionApplicationState.CreateListView,
					AllowAddAndRemove = false,
					AllowDrag = true,
				},
				Filter = new PowerFilter(),
			};
			list.List.ItemCommands.Add(new CommandView(ContentSelectionApplicationState.Copy));
			list.List.ItemCommands.Add(new CommandView(this.GetOwner<ApplicationViewModel>().HoldingPen.CopyToHoldingPen));

			browse.LeftPane = new EditView();
			browse.MiddlePane = new SummaryView();
			browse.StateTracker = list;
			browse.Commands.Add(new CommandView(new PrintPreviewCommand { Owner = browse }));
			CurrentState = browse;
		}
	}
}
