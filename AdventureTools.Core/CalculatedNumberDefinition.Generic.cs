/*
 * Typed base for calculated-number definitions. Its sealed overrides cast the untyped
 * CalculatedNumber and owner and forward them to the typed virtuals that subclasses override.
 * Calculate passes CalculateOverride's raw value through the number's extra bonuses.
 * CalculateFinalValue applies the default bonus and optional rounding. SetFinalValue can pick the
 * nearest bonuses from each available group, then sets the default bonus so that the number
 * reaches the requested value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using AlviVik.XAMLUtilities;
using System.Runtime.Serialization;

namespace AdventureTools.Core
{
	[DataContract]
	public abstract class CalculatedNumberDefinition<TCalculatedNumberType, TOwnerType> : CalculatedNumberDefinition
		where TCalculatedNumberType : CalculatedNumber, new()
		where TOwnerType : class, AlviVik.XAMLUtilities.IOwnedObject
	{
		public abstract double? CalculateOverride(TCalculatedNumberType number);
		public virtual TOwnerType GetOwner(TCalculatedNumberType number) { return OwnershipHelpers.GetOwner<TOwnerType>(number); }
		public virtual void AttachToOwnerOverride(TCalculatedNumberType number) { }
		public virtual void DetachFromOwnerOverride(TCalculatedNumberType number, TOwnerType owner) { }
		public override CalculatedNumber CreateNew() { return new TCalculatedNumberType(); }
		public virtual double? CalculateFinalValue(TCalculatedNumberType number)
		{
			// The default bonus is applied last, on top of the pure calculated value.
			double? baseValue = number.DefaultBonus.AggregateValue(number, number.PureCalculatedValue);

			if (baseValue.HasValue)
			{
				// Midpoints round away from zero, so 12.5 becomes 13 and -2.5 becomes -3.
				return RoundToNearest ?
					Math.Round(baseValue.Value, MidpointRounding.AwayFromZero) :
					baseValue.Value;
			}

			return null;
		}
		public virtual void SetFinalValue(TCalculatedNumberType number, double? value)
		{
			// Auto-assignment runs only when everything is treated as official and initial data is
			// not being loaded. The default bonus below is updated either way.
			if (ModelRoot.GlobalConfig.TreatAllAsOfficial && !ModelRoot.GlobalConfig.LoadInitialData)
			{
				var currentBase = number.PureCalculatedValue;
				var targetValue = value;

				if (targetValue.HasValue && currentBase.HasValue)
				{
					int index = 0;

					foreach (var options in GetAvailableBonuses())
					{
						double minimumDifference = Double.MaxValue;
						NumberBonusBase selectedOption = null;

						foreach (var option in options)
						{
							if (!option.ExcludeFromAutoAssign)
							{
								// Ties keep the earlier option, because only a strictly smaller
								// difference replaces it. For a base of 10 and a target of 9 with
								// the damage types, Normal (diff 1) beats Limited Use (17.5, diff
								// 8.5).
								var newDifference = Math.Abs(option.AggregateValue(number, currentBase) - targetValue.GetValueOrDefault());

								if (newDifference < minimumDifference)
								{
									selectedOption = option;
									minimumDifference = newDifference;
								}
							}
						}

						if (selectedOption != null)
						{
							// The group's position becomes the Bonuses index, which RefreshBonuses
							// relies on.
							number.Bonuses.PadAndInsert(index, selectedOption);
							// The chosen bonus is taken back out of the target before the next group
							// is tried, so later options are still measured against the base.
							targetValue = selectedOption.UnaggregateValue(number, targetValue);
						}

						index++;
					}

					RefreshBonuses(number);
				}
			}

			// This uses the original requested value, not the reduced targetValue.
			number.DefaultBonus.Value = number.DefaultBonus.DetermineValue(number, value, number.PureCalculatedValue);
		}
		protected virtual IEnumerable<IEnumerable<NumberBonusBase>> GetAvailableBonuses()
		{
			yield break;
		}
		protected virtual void RefreshBonuses(TCalculatedNumberType number)
		{

		}
		public virtual IEnumerable<Block> GetFormulaBlock(TCalculatedNumberType number)
		{
			yield break;
		}
		public virtual void DependentPropertyChanged(TCalculatedNumberType number, string propertyName) { }
		/// <summary>
		/// The 'as' casts in these bridges yield null for a mismatched type. The explicit casts
		/// below throw InvalidCastException instead.
		/// </summary>
		public sealed override double? Calculate(CalculatedNumber number) { return number.AggregateExtraBonuses(CalculateOverride(number as TCalculatedNumberType)); }
		public sealed override void AttachToOwner(CalculatedNumber number) { AttachToOwnerOverride(number as TCalculatedNumberType); }
		/// <summary>
		/// If the owner passed in is not itself a TOwnerType, the matching owner is looked up from
		/// it.
		/// </summary>
		public sealed override void DetachFromOwner(CalculatedNumber number, IOwnedObject owner) { DetachFromOwnerOverride(number as TCalculatedNumberType, owner as TOwnerType ?? OwnershipHelpers.GetOwner<TOwnerType>(owner)); }
		public sealed override object GetOwner(CalculatedNumber number) { return GetOwner(number as TCalculatedNumberType); }
		public sealed override double? CalculateFinalValue(CalculatedNumber number) { return CalculateFinalValue((TCalculatedNumberType)number); }
		public sealed override void SetFinalValue(CalculatedNumber number, double? value) { SetFinalValue((TCalculatedNumberType)number, value); }
		public sealed override IEnumerable<Block> GetFormulaBlock(CalculatedNumber calculatedNumber) { return GetFormulaBlock((TCalculatedNumberType)calculatedNumber); }
		protected sealed override void DependentPropertyChanged(CalculatedNumber number, string propertyName) { DependentPropertyChanged((TCalculatedNumberType)number, propertyName); }
	}
}
