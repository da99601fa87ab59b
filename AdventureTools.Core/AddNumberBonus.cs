/*
 * Additive bonuses: AddNumberBonus adds its amount to the preceding value, and TieredNumberBonus
 * adds a further amount that grows with the owner's tier. AggregateValue applies the bonus,
 * UnaggregateValue takes it back out, and DetermineValue finds the Value that turns an input into
 * a target. TieredNumberBonus changes only GetValue and the shown text.
 */
using System;
using System.Collections.Generic;
using AlviVik.XAMLUtilities;
using System.Runtime.Serialization;

namespace AdventureTools.Core
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/AdventureTools.Monsters")]
	public class AddNumberBonus : NumberBonusBase
	{
		public override double AggregateValue(CalculatedNumber owner, double? previousValue)
		{
			// A null previous value counts as 0, so Value 3 over null gives 3.
			return GetValue(owner) + previousValue.GetValueOrDefault();
		}
		public override double DetermineValue(CalculatedNumber owner, double? targetValue, double? inputValue)
		{
			// Solves input + Value = target: input 10 and target 13 give 3.
			return targetValue.GetValueOrDefault() - inputValue.GetValueOrDefault();
		}
		public override double UnaggregateValue(CalculatedNumber owner, double? targetValue)
		{
			return targetValue.GetValueOrDefault() - GetValue(owner);
		}
		protected override char OperatorCharacter => '+';
		protected override string ValueFormatString => NumberFormat.BonusFormat;
	}
	public class TieredNumberBonus : AddNumberBonus
	{
		private int _TierFactor;
		public int TierFactor
		{
			get => TierFactorProperty.GetPropertyValue(this, ref _TierFactor);
			set => TierFactorProperty.UpdatePropertyValue(this, ref _TierFactor, value);
		}
		public static PropertyUpdatePropertyData TierFactorProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(TieredNumberBonus), nameof(TierFactor));
		protected override double GetValue(CalculatedNumber owner)
		{
			// Value 2, TierFactor 1 and tier 3 give 5.
			return Value + TierFactor * owner.GetOwner<IHaveLevel>().GetTier();
		}
		protected override string FormulaValue
		{
			get
			{
				return FormatTierInfo(base.FormulaValue);
			}
		}
		private string FormatTierInfo(string baseValue)
		{
			if (TierFactor != 0)
			{
				var secondHalf = $"{TierFactor} per tier";

				if (Value == 0)
				{
					if (TierFactor >= 0)
					{
						return "+" + secondHalf;
					}
					else
					{
						return secondHalf;
					}
				}
				else
				{
					// The format sections print '+' for positive and zero and '-' for negative,
					// then the magnitude: base '+2' with TierFactor -1 gives '+2 - 1 per tier'.
					return $"{baseValue} {TierFactor:+;-;+} {Math.Abs(TierFactor)} per tier";
				}
			}
			else
			{
				return baseValue;
			}
		}
		public override string DisplayValue { get => FormatTierInfo(base.DisplayValue); }
	}
}
