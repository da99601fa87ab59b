/*
 * Derives average damage from level or from the damage table for minions, then scales it by a
 * damage type and a damage modifier. Both groups of percentage bonuses are shared static arrays.
 * GetAvailableBonuses offers the types first and the modifiers second, and AverageDamageNumber
 * keeps the type in Bonuses slot 0 and the modifier in slot 1. Type and Modifier are stored by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	public class AverageDamageDefinition : CalculatedNumberDefinition<AverageDamageNumber, IHaveLevel>
	{
		/// <summary>
		/// The three entries share one ID and differ by Name: Low is -25%, Medium keeps the default
		/// Value of 0, and High is +25%. AverageDamageNumber's constructor relies on Medium being
		/// at index 1.
		/// </summary>
		public static readonly NumberBonusBase[] DamageModifiers = new NumberBonusBase[]
		{
			new PercentageNumberBonus()
			{
				ID = "DamageModifier",
				Name = "Low",
				Value = -0.25,
			},
			new PercentageNumberBonus()
			{
				ID = "DamageModifier",
				Name = "Medium",
			},
			new PercentageNumberBonus()
			{
				ID = "DamageModifier",
				Name = "High",
				Value = 0.25,
			},
		};
		/// <summary>
		/// Limited Use has Value 0.75, so it multiplies by 1.75. None zeroes the result and is
		/// marked ExcludeFromAutoAssign, so SetFinalValue's nearest-match search never picks it.
		/// </summary>
		public static readonly NumberBonusBase[] StandardDamageTypes = new NumberBonusBase[]
		{
			new PercentageNumberBonus()
			{
				ID = "DamageType",
				Name = "Normal",
			},
			new PercentageNumberBonus()
			{
				ID = "DamageType",
				Name = "Limited Use",
				Value = 0.75,
			},
			new ZeroNumberBonus()
			{
				ID = "DamageType",
				Name = "None",
				ExcludeFromAutoAssign = true,
			},
		};
		public AverageDamageDefinition()
		{
			ID = "AverageDamage";
			Name = "Average Damage";
		}
		public override double? CalculateOverride(AverageDamageNumber number)
		{
			var owner = GetOwner(number);

			if (owner != null)
			{
				// The GroupRole property is found by reflection, so owners without one always take
				// the level formula below.
				var ownerRoleProperty = owner.GetType().GetProperty("GroupRole");

				if (ownerRoleProperty != null)
				{
					var ownerRole = ownerRoleProperty.GetValue(owner, null) as ObjectReference<GroupRole>;

					if (ownerRole.ReferencedID == GroupRole.Minion)
					{
						return ModelRoots<CoreData>.Instance.DamageTable.LookupValue(owner.Level, number.Modifier, "Minion").AverageDamage.CalculatedValue;
					}
				}

				// Level 10 gives 13.
				return 8 + 0.5 * owner.Level;
			}

			return null;
		}
		public override double? CalculateFinalValue(AverageDamageNumber number)
		{
			var baseValue = base.CalculateFinalValue(number);

			if (baseValue.HasValue)
			{
				// Final values are floored at 1 after the base rounding, so 0.4 becomes 1.
				return Math.Max(baseValue.Value, 1.0);
			}

			return baseValue;
		}
		public override void AttachToOwnerOverride(AverageDamageNumber number)
		{
			base.AttachToOwnerOverride(number);

			AddRecalculatePropertyListener(number, GetOwner(number), "Level");
			AddRecalculatePropertyListener(number, GetOwner(number), "GroupRole");
		}
		public override void DetachFromOwnerOverride(AverageDamageNumber number, IHaveLevel owner)
		{
			base.DetachFromOwnerOverride(number, owner);

			RemoveRecalculatePropertyListener(number, owner, "Level");
			RemoveRecalculatePropertyListener(number, owner, "GroupRole");
		}
		protected override IEnumerable<IEnumerable<NumberBonusBase>> GetAvailableBonuses()
		{
			// The order of the groups sets the Bonuses indices that RefreshBonuses reads: types at
			// 0, modifiers at 1.
			yield return StandardDamageTypes;
			yield return DamageModifiers;
		}
		protected override void RefreshBonuses(AverageDamageNumber number)
		{
			// Syncs the typed properties after SetFinalValue has written its choices into Bonuses.
			number.TypeBonus = number.Bonuses[0];
			number.ModifierBonus = number.Bonuses[1];
		}
	}

	public class AverageDamageNumber : CalculatedNumber
	{
		private NumberBonusBase _TypeBonus;

		private NumberBonusBase _ModifierBonus;

		public AverageDamageNumber()
		{
			// The defaults are the shared static instances Normal and Medium, not copies.
			TypeBonus = AverageDamageDefinition.StandardDamageTypes[0];
			ModifierBonus = AverageDamageDefinition.DamageModifiers[1];
		}
		[Serialize]
		public string Type
		{
			get { return TypeBonus.Name; }
			set
			{
				// An empty name maps to None, not to the Normal type that the constructor sets by
				// default.
				if (value == string.Empty)
				{
					value = "None";
				}

				TypeBonus = AverageDamageDefinition.StandardDamageTypes.FindByName(value);
			}
		}
		[Serialize]
		public string Modifier
		{
			get { return ModifierBonus.Name; }
			set
			{
				if (value == string.Empty)
				{
					value = "Medium";
				}

				ModifierBonus = AverageDamageDefinition.DamageModifiers.FindByName(value);
			}
		}
		public static PropertyUpdatePropertyData TypeBonusProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(AverageDamageNumber), nameof(TypeBonus));
		[CallOnChangedMethod]
		public NumberBonusBase TypeBonus
		{
			get => TypeBonusProperty.GetPropertyValue(this, ref _TypeBonus);
			set => TypeBonusProperty.UpdatePropertyValue(this, ref _TypeBonus, value);
		}
		protected void OnTypeBonusChanged()
		{
			// Keeps Bonuses slot 0 in step with the type that was picked.
			Bonuses.PadAndInsert(0, TypeBonus);
		}
		public static PropertyUpdatePropertyData ModifierBonusProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(AverageDamageNumber), nameof(ModifierBonus));
		[CallOnChangedMethod]
		public NumberBonusBase ModifierBonus
		{
			get => ModifierBonusProperty.GetPropertyValue(this, ref _ModifierBonus);
			set => ModifierBonusProperty.UpdatePropertyValue(this, ref _ModifierBonus, value);
		}
		protected void OnModifierBonusChanged()
		{
			Bonuses.PadAndInsert(1, ModifierBonus);
		}
		public override void Reset()
		{
			base.Reset();

			var owner = this.GetOwner<DamageValue>();

			if (owner != null)
			{
				// Resetting average damage also resets the damage constant of the owning
				// DamageValue, if there is one.
				owner.DamageConstant.Reset();
			}
		}

		public override void Copy(object other)
		{
			base.Copy(other);

			var otherAverageDamageNumber = other as AverageDamageNumber;

			// Copying by name makes this number point at the same shared bonus instances as the
			// other one.
			Modifier = otherAverageDamageNumber.Modifier;
			Type = otherAverageDamageNumber.Type;
		}
	}
}
