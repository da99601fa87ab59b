/*
 * Adjustable-number definitions offer their AvailableAdjustments as a single bonus group. After
 * auto-assignment, they copy the chosen bonus back into the number's Adjustment.
 */
using System.Collections.Generic;
using AlviVik.XAMLUtilities;
using System.Runtime.Serialization;

namespace AdventureTools.Core
{
	[DataContract]
	public abstract class SimpleAdjustableNumberDefinition<TCalculatedNumberType, TOwnerType> : CalculatedNumberDefinition<TCalculatedNumberType, TOwnerType>, ISimpleAdjustableNumberDefinition
		where TCalculatedNumberType : SimpleAdjustableNumber, new()
		where TOwnerType : class, IOwnedObject
	{
		[Serialize]
		public NumberBonusBase[] AvailableAdjustments { get; set; }
		protected override IEnumerable<IEnumerable<NumberBonusBase>> GetAvailableBonuses()
		{
			// With no adjustments, no group is offered and SetFinalValue assigns nothing.
			if (AvailableAdjustments != null)
			{
				yield return AvailableAdjustments;
			}
		}
		protected override void RefreshBonuses(TCalculatedNumberType number)
		{
			// Index 0 matches the single group above.
			number.Adjustment = number.Bonuses[0];
		}
	}
}
