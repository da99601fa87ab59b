/*
 * Saving-throw view that edits its calculated value through the Amount field in the BorderedEdit
 * view; the parameterless constructor passes a null model.
 */
using AlviVik.XAMLUtilities;
using AdventureTools.Core;
using AdventureTools.Core.ViewModel;
using AdventureTools.Monsters;

namespace AdventureTools.Monsters.ViewModel
{
	public class MonsterSavingThrowView : DetailedCalculatedNumberView<MonsterSavingThrow>
	{
		public MonsterSavingThrowView()
			: this(null)
		{
			
		}

		public MonsterSavingThrowView(MonsterSavingThrow model)
			: base(model)
		{
			CalculatedValueFieldName = "Amount";
			ViewID = "BorderedEdit";
		}
	}
}
