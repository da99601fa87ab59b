/*
 * Shared base for bonuses that a calculated number applies to its value. It stores Name, ID and
 * Value. Subclasses define how the bonus applies, how it is removed, and how its Value is solved
 * from a target. The text members build display strings from the subclass's operator character and
 * format string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/AdventureTools.Monsters")]
	public abstract class NumberBonusBase : BaseOwnedObject<CalculatedNumber>, INamedObject, IDataItem, ICopyable
	{
		private bool _ExcludeFromAutoAssign;

		/// <summary>
		/// ExcludeFromAutoAssign keeps a bonus out of SetFinalValue's nearest-match search.
		/// </summary>
		public static PropertyUpdatePropertyData ExcludeFromAutoAssignProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(NumberBonusBase), nameof(ExcludeFromAutoAssign));

		public bool ExcludeFromAutoAssign
		{
			get => ExcludeFromAutoAssignProperty.GetPropertyValue(this, ref _ExcludeFromAutoAssign);
			set => ExcludeFromAutoAssignProperty.UpdatePropertyValue(this, ref _ExcludeFromAutoAssign, value);
		}
		/// <summary>
		/// Applies this bonus to previousValue.
		/// </summary>
		public abstract double AggregateValue(CalculatedNumber owner, double? previousValue);
		/// <summary>
		/// Returns the Value that would make inputValue reach targetValue.
		/// </summary>
		public abstract double DetermineValue(CalculatedNumber owner, double? targetValue, double? inputValue);
		/// <summary>
		/// Reverses AggregateValue for a given result.
		/// </summary>
		public abstract double UnaggregateValue(CalculatedNumber owner, double? targetValue);
		private string name;
		[DependentProperty("DisplayName")]
		[Serialize]
		public string Name { get => name; set => this.UpdatePropertyValue<NumberBonusBase, string>(nameof(Name), ref name, value); }
		private double _Value;
		[DependentProperty("FormulaText")]
		[DependentProperty("DisplayValue")]
		[Serialize]
		public double Value { get => _Value; set => this.UpdatePropertyValue<NumberBonusBase, double>(nameof(Value), ref _Value, value); }
		/// <summary>
		/// Subclasses can compute the effective amount from the owner; TieredNumberBonus does so
		/// from the tier.
		/// </summary>
		protected virtual double GetValue(CalculatedNumber owner)
		{
			return Value;
		}
		public virtual double? AggregateValue(CalculatedNumber owner, IEnumerable<NumberBonusBase> bonuses, double? previousValue)
		{
			// Applies the bonuses one after another in order, starting from previousValue.
			return bonuses.Aggregate(previousValue, (value, bonus) => bonus.AggregateValue(owner, value));
		}
		private string id;
		[Serialize]
		public string ID { get => id; set => this.UpdatePropertyValue<NumberBonusBase, string>(nameof(ID), ref id, value); }
		/// <summary>
		/// Low gives "Low (–25%)".
		/// </summary>
		public string DisplayName => $"{Name} ({DisplayValue})";
		public virtual string DisplayValue => Value.ToString(ValueFormatString);
		/// <summary>
		/// Low gives " × 75%".
		/// </summary>
		public string FormulaText => $" {OperatorCharacter} {FormulaValue}";
		protected virtual string FormulaValue => Value.ToString();
		protected abstract char OperatorCharacter { get; }
		protected abstract string ValueFormatString { get; }
		public void Copy(object other)
		{
			var otherBonus = other as NumberBonusBase;

			// Only Name and Value are copied; ID and ExcludeFromAutoAssign keep their current
			// values.
			Name = otherBonus.Name;
			Value = otherBonus.Value;
		}
	}
}
