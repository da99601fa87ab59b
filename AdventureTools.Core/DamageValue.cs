/*
 * Models damage as a dice count, a number of dice sides and a calculated constant, kept in step
 * with a text expression and an average-damage number. Setting Expression parses it into those
 * parts and recomputes the average. Setting the average works backward to a dice count and
 * constant, using a Compensator bonus to absorb rounding. Both paths run inside Update, which
 * blocks re-entry while each handler sets the other's properties and then rebuilds Expression from
 * the parts. Dice sides with no value of their own come from the CoreData damage table for the
 * current level, modifier and type.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;
using AlviVik.XAMLUtilities;
using System.Reflection;

namespace AdventureTools.Core
{
    [DataSerializer(null, new Type[]{ typeof(DamageValueSerializer) }, SkipDefaultSerializers = true)]
	public class DamageValue : BaseOwnedObject, ICopyable
	{
		// Matches an optional dice part with a signed count and a side count, then an optional
		// signed constant; for example "2d6 + 3" gives count 2, sides 6, sign + and const 3, while
		// "5" fills only const.
		public static Regex DamageRegex = new Regex(@"^\s*((?<numberofdice>-?\d+)\s*d\s*(?<sidesondice>\d+))?\s*((?<sign>\+|-)?\s*(?<const>\d+))?\s*$");
        // Matches "NdM + K" anywhere in the text, or a string made only of digits.
        public static Regex ValidationRegex = new Regex(@"(\d+d\d+\s*\+\s*\d+|^[0-9]*$)");
		bool _Updating = false;
		// A call made while another is running returns without running its action, so property
		// changes raised from inside the action do not loop back. The finally block always
		// rebuilds Expression and clears the flag, even if the action throws.
		void Update(Action action)
		{
			if (_Updating)
			{
				return;
			}
			_Updating = true;
			try
			{
				action();
			}
			finally
			{
				RefreshExpression();
				_Updating = false;
			}
		}

		// Once owned, the value can see its owner's level: with no expression the average is
		// invalidated so it recomputes, otherwise the current expression is parsed again.
		protected override void AttachToOwner()
		{
			base.AttachToOwner();
			if (Expression == null)
			{
				CalculatedNumber.CalculatedValueProperty.InvalidateProperty(AverageDamage);
			}
			else
			{
				OnExpressionChanged(Expression);
			}
		}
		
		public static PropertyUpdatePropertyData AverageDamageProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(DamageValue), "AverageDamage");
		AverageDamageNumber _AverageDamage;
		[OwnedObject]
		[NameObject]
		[DefinedCalculatedNumber]
		[Serialize]
		[ListenForPropertyChanged("CalculatedValue")]
		public AverageDamageNumber AverageDamage
		{
			get
			{
				return AverageDamageProperty.GetPropertyValue(this, ref _AverageDamage);
			}
			set
			{
				AverageDamageProperty.UpdatePropertyValue(this, ref _AverageDamage, value);
			}
		}
		// Nothing is derived at level 0. For an owner whose GroupRole property refers to the
		// Minion ID, the whole average becomes the constant and no dice are used.
		protected void AverageDamage_CalculatedValueChanged()
		{
			if (Level == 0)
            {
				return;
			}
			Update(
				() =>
				{
					double damageAmount = AverageDamage.CalculatedValue ?? 0;
					IBaseGameObject owner = OwnershipHelpers.GetOwner<IBaseGameObject>(this);
					if (owner != null)
					{
						PropertyInfo roleProperty = owner.GetType().GetProperty("GroupRole");
						if (roleProperty != null)
						{
							var groupRoleRef = roleProperty.GetValue(owner, null) as ObjectReference<GroupRole>;
							if (groupRoleRef.ReferencedID == GroupRole.Minion)
							{
								DiceQuantity = 0;
								DamageConstant.CalculatedValue = damageAmount;
								return;
							}
						}
					}
					NumberBonusBase compensator = DamageConstant.Bonuses.FindByID("Compensator");
					if (compensator == null)
					{
						DamageConstant.Bonuses.Add(compensator = new AddNumberBonus() { ID = "Compensator" });
					}
					// The compensator is reset before each derivation, so any bonus from an
					// earlier run does not carry over.
					compensator.Value = 0;
					// dicePartAverage equals damage divided by the average roll of one die. For 20
					// damage on d6 this is 40 / 7 = 5.714, giving 5 dice with a remainder of
					// 0.714.
					double averageDie = (1 + DiceSides) / 2.0;
					double dicePartAverage = 2 * damageAmount / (DiceSides + 1);
					DiceQuantity = (int)Math.Truncate(dicePartAverage);
					double remainder = dicePartAverage - Math.Truncate(dicePartAverage);
					if (DiceQuantity == 0)
					{
						DamageConstant.CalculatedValue = damageAmount;
					}
					else
					{
						double damageConst = Math.Truncate(DamageConstant.CalculatedValue ?? 0);
						if (damageConst != 0)
						{
							// With a constant of 9, the remainder is 0.714 × 3.5 = 2.5. The loop
							// trades dice for constant while the remainder stays below the
							// constant minus one, going from 5 to 4 dice (6.0) and then to 3 dice
							// (9.5). The compensator then gets 9.5 - 9 = 0.5, and 3 × 3.5 + 9.5 =
							// 20.
							double damageRemainder = Math.Round(remainder * averageDie, 1, MidpointRounding.AwayFromZero);
                            // Math.Round(,1) fixes a floating point weirdness issue, where this would get REALLY close to, but not exactly,
                            // equal to an integer when it should be equal to the integer.
							while (DiceQuantity > 1 && (damageConst - 1) - damageRemainder >= 0.00001)
							{
								DiceQuantity--;
								damageRemainder += averageDie;
							}
							compensator.Value = damageRemainder - (DamageConstant.CalculatedValue ?? 0);
						}
					}
				}
			);
		}

		public static PropertyUpdatePropertyData DiceQuantityProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(DamageValue), "DiceQuantity");
		int _DiceQuantity;
		[Serialize]
		public int DiceQuantity
		{
			get
			{
				return DiceQuantityProperty.GetPropertyValue(this, ref _DiceQuantity);
			}
			set
			{
				DiceQuantityProperty.UpdatePropertyValue(this, ref _DiceQuantity, value);
			}
		}

		public static PropertyUpdatePropertyData DamageConstantProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(DamageValue), "DamageConstant");
		CalculatedNumber _DamageConstant;
		[Serialize]
		[DefinedCalculatedNumber]
		[OwnedObject]
		[NameObject]
		[Lazy]
		public CalculatedNumber DamageConstant
		{
			get
			{
				return DamageConstantProperty.GetPropertyValue(this, ref _DamageConstant);
			}
			set
			{
				DamageConstantProperty.UpdatePropertyValue(this, ref _DamageConstant, value);
			}
		}

		public static PropertyUpdatePropertyData DiceSidesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(DamageValue), "DiceSides");
		int _DiceSides;
		[Serialize]
		[CallOnChangedMethod]
		[EnsureDefaultValue]
		public int DiceSides
		{
			get
			{
				return DiceSidesProperty.GetPropertyValue(this, ref _DiceSides);
			}
			set
			{
				DiceSidesProperty.UpdatePropertyValue(this, ref _DiceSides, value);
			}
		}

		// Dice sides are written out only when no IHaveLevel owner exists in the ownership chain.
		protected bool ShouldSerializeDiceSides()
		{
            return OwnershipHelpers.GetOwner<IHaveLevel>(this) == null;
		}

		// Returns 0 when unowned or when the table has no entry; otherwise it uses the table entry
		// for the clamped level and the average's modifier and type.
		protected int GetDefaultDiceSides()
		{
			if (Owner == null)
			{
				return 0;
			}
			DamageValue tableValue = ModelRoots<CoreData>.Instance.DamageTable.LookupValue(Level, AverageDamage.Modifier, AverageDamage.Type);
			return tableValue != null ? tableValue.DiceSides : 0;
		}

		// Only an owned value invalidates the average, since the average depends on the owner's
		// level.
		protected void OnDiceSidesChanged()
		{
			if (Owner != null)
			{
				CalculatedNumber.CalculatedValueProperty.InvalidateProperty(AverageDamage);
			}
		}

		public static PropertyUpdatePropertyData ExpressionProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(DamageValue), "Expression");
		string _Expression;
		[Serialize]
		[CallOnChangedMethod(PassOldValue = true)]
		[EnsureDefaultValue]
		public string Expression
		{
			get
			{
				return ExpressionProperty.GetPropertyValue(this, ref _Expression);
			}
			set
			{
				ExpressionProperty.UpdatePropertyValue(this, ref _Expression, value);
			}
		}
		// When owned, reading the default also invalidates the average and returns the stored
		// text; when unowned, the default is null.
		protected string GetDefaultExpression()
		{
			if (Owner != null)
			{
				CalculatedNumber.CalculatedValueProperty.InvalidateProperty(AverageDamage);
				return _Expression;
			}
			return null;
		}

		// A null expression sets the average type to "None", which makes RefreshExpression keep
		// Expression null. Text that does not match is replaced with the old value; this nested
		// set happens while the flag is raised, so its own handler returns at once.
		protected void OnExpressionChanged(string oldvalue)
		{
			Update(
				() =>
				{
					if (Expression == null)
					{
						AverageDamage.Type = "None";
					}
					else
					{
						Match m = DamageRegex.Match(Expression);
						if (m.Success)
						{
							DiceQuantity = NumberHelpers.TryParseInt32Invariant(m.Groups["numberofdice"].Value);
							DiceSides = NumberHelpers.TryParseInt32Invariant(m.Groups["sidesondice"].Value);
							if (m.Groups["const"].Success)
							{
								// The sign is joined to the digits before parsing, so "- 2"
								// becomes -2.
								DamageConstant.CalculatedValue = NumberHelpers.TryParseInt32Invariant(m.Groups["sign"].Value + m.Groups["const"].Value);
							}
							else
							{
								DamageConstant.CalculatedValue = 0;
							}
							if (Level != 0)
							{
								UpdateAverageDamage();
							}
						}
						else
						{
							Expression = oldvalue;
						}
					}
				}
			);
		}

		// For 2d6 + 3 this gives 3 + 2 × 7 / 2 = 10. With a nonzero constant the result is
		// truncated, so 1d4 + 1 gives 3 and not 3.5, while 1d4 alone keeps 2.5.
		void UpdateAverageDamage()
		{
			double damageValue = (DamageConstant.CalculatedValue ?? 0) + DiceQuantity * (1 + DiceSides) / 2.0;
			if ((DamageConstant.CalculatedValue ?? 0) != 0)
			{
				damageValue = Math.Truncate(damageValue);
			}
			AverageDamage.CalculatedValue = damageValue;
		}

		// Two dice with six sides and a constant of -2 become "2d6 - 2". A zero constant uses the
		// first format section, giving "2d6 + 0". With no dice only the constant is written,
		// rounded away from zero, so 2.5 becomes "3".
		void RefreshExpression()
		{
			if (AverageDamage.Type != "None")
			{
				string format;
				if (DiceQuantity > 0)
				{
					format = "{0}d{1} {2:+ 0;- 0}";
				}
				else
				{
					format = "{2}";
				}
				Expression = string.Format(format, DiceQuantity, DiceSides, Math.Round(DamageConstant.CalculatedValue ?? 0, MidpointRounding.AwayFromZero));
			}
			else
			{
				Expression = null;
			}
		}

        // other must be a DamageValue. DiceQuantity and Expression are not assigned here.
        public void Copy(object other)
        {
			DamageValue otherDamageValue = other as DamageValue;
			DiceSides = otherDamageValue.DiceSides;
			otherDamageValue.DamageConstant.Clone(DamageConstant);
			otherDamageValue.AverageDamage.Clone(AverageDamage);
        }

        // A leveled owner's level always wins; the setter only stores a fallback used when no
        // IHaveLevel owner exists.
        int defaultLevel = 0;
		public int Level
		{
			get
			{
				IHaveLevel leveledOwner = OwnershipHelpers.GetOwner<IHaveLevel>(this);
				return leveledOwner != null ? leveledOwner.Level : defaultLevel;
			}
			set
			{
				defaultLevel = value;
			}
		}
	}

	/// <summary>
	/// Data with no DiceQuantity element goes to the base content reader. Otherwise the average and
	/// constant are read as standalone objects, DiceSides must be present and is set first, and
	/// both objects are copied into the target's existing owned numbers.
	/// </summary>
	public class DamageValueSerializer : ContentDataSerializer
	{
		public override void Deserialize(XPathNavigator reader, object data)
		{
			XPathNavigator diceQuantityNode = reader.SelectSingleNode("DiceQuantity");
			if (diceQuantityNode == null)
			{
				base.Deserialize(reader, data);
				return;
			}
			AverageDamageNumber averageDamage = DataSerializer.DeserializeObject(reader.SelectSingleNode("AverageDamage"), null, "AverageDamage", typeof(AverageDamageNumber)) as AverageDamageNumber;
			CalculatedNumber damageConstant = DataSerializer.DeserializeObject(reader.SelectSingleNode("DamageConstant"), null, "DamageConstant", typeof(CalculatedNumber)) as CalculatedNumber;
			int diceQuantity = diceQuantityNode.ValueAsInt;
			XPathNavigator diceSidesNode = reader.SelectSingleNode("DiceSides");
			int diceSides = diceSidesNode.ValueAsInt;
			DamageValue damageValue = data as DamageValue;
			damageValue.DiceSides = diceSides;
			damageValue.AverageDamage.Copy(averageDamage);
			damageValue.DamageConstant.Copy(damageConstant);
		}
		
		/// <summary>
		/// Writing is left entirely to the base serializer.
		/// </summary>
		public override void Serialize(XmlWriter writer, object data)
		{
			base.Serialize(writer, data);
		}
	}
}
