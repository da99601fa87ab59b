/*
 * Difficulty class: 10 plus half the owner's level, recalculated on level changes. An adjustment
 * whose ID is "No Check" forces 0.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	public class DifficultyClassDefinition : SimpleAdjustableNumberDefinition<DetailedCalculatedNumber, IHaveLevel>
	{
		public override double? CalculateOverride(DetailedCalculatedNumber number)
		{
			var owner = GetOwner(number);

			// Level 8 gives 14 on the normal path.
			if (number.AdjustmentID == "No Check")
				return 0;
			else
				return 10 + (owner.Level) / 2;
		}
		public override void AttachToOwnerOverride(DetailedCalculatedNumber number)
		{
			var owner = GetOwner(number);

			AddRecalculatePropertyListener(number, owner, "Level");
		}
		public override void DetachFromOwnerOverride(DetailedCalculatedNumber number, IHaveLevel owner)
		{
			RemoveRecalculatePropertyListener(number, owner, "Level");
		}
		public override double? CalculateFinalValue(DetailedCalculatedNumber number)
		{
			// Returning 0 here bypasses the default bonus and rounding, so "No Check" stays 0
			// whatever is applied.
			if (number.AdjustmentID == "No Check")
				return 0;
			else
				return base.CalculateFinalValue(number);
		}
	}
}
