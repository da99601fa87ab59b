/*
 * Damage constant grows by a quarter per level from a base of 3, and it recalculates when the
 * level changes.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	public class DamageConstantDefinition : CalculatedNumberDefinition<CalculatedNumber, IHaveLevel>
	{
		public DamageConstantDefinition()
		{
			ID = "DamageConstant";
			Name = "Damage Constant";

			// Rounding is off so quarter steps survive: level 6 gives 4.5, not 5.
			RoundToNearest = false;
		}
		public override double? CalculateOverride(CalculatedNumber number)
		{
			var owner = GetOwner(number);

			if (owner != null)
			{
				return 3 + 0.25 * owner.Level;
			}

			return null;
		}
		public override void AttachToOwnerOverride(CalculatedNumber number)
		{
			base.AttachToOwnerOverride(number);
			AddRecalculatePropertyListener(number, GetOwner(number), "Level");
		}
		public override void DetachFromOwnerOverride(CalculatedNumber number, IHaveLevel owner)
		{
			base.DetachFromOwnerOverride(number, owner);
			RemoveRecalculatePropertyListener(number, owner, "Level");
		}
	}
}
