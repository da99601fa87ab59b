/*
 * Describes what happens on a hit, miss or effect: text, a damage value, lists of further entries
 * for aftereffects, failed saving throws and sustained effects, and secondary attacks. The lists
 * hold MonsterAttackEntry, its subclass MonsterSustainEffect and MonsterAttack, so the type
 * recurses. Lazy creates each list only on read and creates it empty, so walking the tree stops at
 * entries whose lists are empty. Damage comes from CreateDamage the first time it is read while
 * still null.
 */
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
	/// <summary>
	/// A hit, miss, effect, aftereffect or failed-saving-throw block: damage, text and nested
	/// entries and attacks.
	/// </summary>
	public class MonsterAttackEntry : BaseOwnedObject, INamedObject, IHaveAttacks, ICopyable
	{
		/// <summary>
		/// The getters and setters below go through these; MonsterSustainEffect declares its own
		/// property data for the Action property it adds.
		/// </summary>
		public static PropertyUpdatePropertyData NameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttackEntry), "Name");
		public static PropertyUpdatePropertyData DescriptionProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttackEntry), "Description");
		public static PropertyUpdatePropertyData SpecialProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttackEntry), "Special");
		public static PropertyUpdatePropertyData DamageProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttackEntry), "Damage");
		public static PropertyUpdatePropertyData AftereffectsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttackEntry), "Aftereffects");
		public static PropertyUpdatePropertyData FailedSavingThrowsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttackEntry), "FailedSavingThrows");
		public static PropertyUpdatePropertyData SustainsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttackEntry), "Sustains");
		public static PropertyUpdatePropertyData AttacksProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttackEntry), "Attacks");

		/// <summary>
		/// Called by reflection when Lazy fills Hit, Miss or Effect of a MonsterAttack and when new
		/// list items are made, so it stays parameterless.
		/// </summary>
		public MonsterAttackEntry()
		{
		}

		private string _Name;
		[Serialize]
		public string Name
		{
			get { return NameProperty.GetPropertyValue(this, ref _Name); }
			set { NameProperty.UpdatePropertyValue(this, ref _Name, value); }
		}

		private string _Description;
		[Serialize]
		public string Description
		{
			get { return DescriptionProperty.GetPropertyValue(this, ref _Description); }
			set { DescriptionProperty.UpdatePropertyValue(this, ref _Description, value); }
		}

		private string _Special;
		[Serialize]
		public string Special
		{
			get { return SpecialProperty.GetPropertyValue(this, ref _Special); }
			set { SpecialProperty.UpdatePropertyValue(this, ref _Special, value); }
		}

		private DamageValue _Damage;
		/// <summary>
		/// Lazy finds CreateDamage by name ("Create" plus the property name) on the entry's actual
		/// type and calls it only while the field holds null, so a damage value already set or
		/// loaded is never replaced.
		/// </summary>
		[Serialize, OwnedObject, Lazy]
		public DamageValue Damage
		{
			get { return DamageProperty.GetPropertyValue(this, ref _Damage); }
			set { DamageProperty.UpdatePropertyValue(this, ref _Damage, value); }
		}

		/// <summary>
		/// A new entry deals no damage until a damage type is picked, so blank hit, miss and effect
		/// blocks stay hidden in the summary.
		/// </summary>
		protected DamageValue CreateDamage()
		{
			var damage = new DamageValue();
			damage.AverageDamage.Type = "None";
			return damage;
		}

		private ObservableList<MonsterAttackEntry> _Aftereffects;
		[Serialize, OwnedList, Lazy]
		public ObservableList<MonsterAttackEntry> Aftereffects
		{
			get { return AftereffectsProperty.GetPropertyValue(this, ref _Aftereffects); }
			set { AftereffectsProperty.UpdatePropertyValue(this, ref _Aftereffects, value); }
		}

		private ObservableList<MonsterAttackEntry> _FailedSavingThrows;
		/// <summary>
		/// Each failed saving throw is a full MonsterAttackEntry, with its own damage, text and
		/// nested lists.
		/// </summary>
		[Serialize, OwnedList, Lazy]
		public ObservableList<MonsterAttackEntry> FailedSavingThrows
		{
			get { return FailedSavingThrowsProperty.GetPropertyValue(this, ref _FailedSavingThrows); }
			set { FailedSavingThrowsProperty.UpdatePropertyValue(this, ref _FailedSavingThrows, value); }
		}

		private ObservableList<MonsterSustainEffect> _Sustains;
		/// <summary>
		/// MonsterSustainEffect extends MonsterAttackEntry with an Action, so a sustained effect
		/// carries the same damage, text and nested lists as any entry.
		/// </summary>
		[Serialize, OwnedList, Lazy]
		public ObservableList<MonsterSustainEffect> Sustains
		{
			get { return SustainsProperty.GetPropertyValue(this, ref _Sustains); }
			set { SustainsProperty.UpdatePropertyValue(this, ref _Sustains, value); }
		}

		/// <summary>
		/// Secondary attacks.
		/// </summary>
		private ObservableList<MonsterAttack> _Attacks;
		[Serialize, OwnedList, Lazy]
		public ObservableList<MonsterAttack> Attacks
		{
			get { return AttacksProperty.GetPropertyValue(this, ref _Attacks); }
			set { AttacksProperty.UpdatePropertyValue(this, ref _Attacks, value); }
		}

		public virtual void Copy(object other)
		{
			this.CopySerializedProperties(other);
		}
	}
}
