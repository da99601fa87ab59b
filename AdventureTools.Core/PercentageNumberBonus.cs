/*
 * Multiplicative bonuses where Value is a fraction: 0.25 means +25%. Applying, removing and
 * solving all work through the factor 1 + Value.
 */
using System.Collections.Generic;
using AlviVik.XAMLUtilities;
using System.Runtime.Serialization;

namespace AdventureTools.Core
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/AdventureTools.Monsters")]
	public class PercentageNumberBonus : NumberBonusBase
	{
		public override double? AggregateValue(CalculatedNumber owner, IEnumerable<NumberBonusBase> bonuses, double? previousValue)
		{
			var adjustment = 1.0;
			// Every item must be a PercentageNumberBonus, because the foreach cast throws
			// otherwise. The percentages are summed before one multiplication, so +25% and -25%
			// give ×1.0, not 1.25 × 0.75 = 0.9375.
			foreach (PercentageNumberBonus bonus in bonuses)
			{
				adjustment += bonus.GetValue(owner);
			}
			return previousValue.GetValueOrDefault() * adjustment;
		}
		public override double AggregateValue(CalculatedNumber owner, double? previousValue)
		{
			double adjustment = 1 + GetValue(owner);
			return previousValue.GetValueOrDefault() * adjustment;
		}
		public override double DetermineValue(CalculatedNumber owner, double? targetValue, double? inputValue)
		{
			if (inputValue.GetValueOrDefault() == 0)
			{
				// With an input of 0, no factor reaches the target, and -1 gives a factor of 0.
				return -1;
			}
			else
			{
				// Input 8 and target 10 give 0.25.
				return targetValue.GetValueOrDefault() / inputValue.GetValueOrDefault() - 1;
			}
		}
		public override double UnaggregateValue(CalculatedNumber owner, double? targetValue)
		{
			double adjustment = 1 + GetValue(owner);
			if (adjustment == 0)
			{
				// A factor of 0 cannot be divided out, so the target passes through unchanged.
				return targetValue.GetValueOrDefault();
			}
			else
			{
				return targetValue.GetValueOrDefault() / adjustment;
			}
		}
		/// <summary>
		/// Shows the whole factor: Value -0.25 gives "75%".
		/// </summary>
		protected override string FormulaValue => (1 + Value).ToString("#,#%");
		protected override char OperatorCharacter => '×';
		/// <summary>
		/// Positive values show as "+25%", negative as "–25%", and zero as "—".
		/// </summary>
		protected override string ValueFormatString => "+#%;–#%;—";
	}
}
