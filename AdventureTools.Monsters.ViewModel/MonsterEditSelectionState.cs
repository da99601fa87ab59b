/*
 * Edit-selection state for monsters, headed "Monster Editing" and shown with the MonsterEditor
 * view.
 */
using AlviVik.XAMLUtilities;
using AdventureTools.Core;
using AdventureTools.Core.ViewModel;
using AdventureTools.Monsters;

namespace AdventureTools.Monsters.ViewModel
{
	public class MonsterEditSelectionState : ContentEditSelectionState, IEditState
	{
		public MonsterEditSelectionState()
		{
			StateHeader = nameof(Monster) + " Editing";
			ViewID = "MonsterEditor";
		}
	}
}
