/*
 * Holds the text and numbers of one attack block: strings for range, targets and description, a
 * list of attack bonuses, and three nested entries for hit, miss and effect. Every property reads
 * and writes through its static property data, so attribute stores such as Lazy can fill a null
 * list or entry on first read instead of it being built up front. The block sits in the Attacks
 * list of a power or of an entry, and each of its entries can hold further attacks, so blocks and
 * entries nest to any depth.
 */
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
	/// <summary>
	/// One attack or effect block of a power, or a secondary attack of an attack entry.
	/// </summary>
	public class MonsterAttack : BaseOwnedObject, ICopyable
	{
		/// <summary>
		/// Each property data is keyed by this type and the property's name as a string, so
		/// renaming a property means renaming its string too.
		/// </summary>
		public static PropertyUpdatePropertyData NameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttack), "Name");
		public static PropertyUpdatePropertyData RangeProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttack), "Range");
		public static PropertyUpdatePropertyData TargetsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttack), "Targets");
		public static PropertyUpdatePropertyData DescriptionProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttack), "Description");
		public static PropertyUpdatePropertyData AttackBonusesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttack), "AttackBonuses");
		public static PropertyUpdatePropertyData HitProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttack), "Hit");
		public static PropertyUpdatePropertyData MissProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttack), "Miss");
		public static PropertyUpdatePropertyData EffectProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttack), "Effect");

		/// <summary>
		/// LazyAttribute and AddCommand build instances through a parameterless constructor by
		/// reflection, so this one has to stay.
		/// </summary>
		public MonsterAttack()
		{
		}

		/// <summary>
		/// Null lets the view label the block "Attack" or "Effect".
		/// </summary>
		private string _Name;
		[Serialize]
		public string Name
		{
			get { return NameProperty.GetPropertyValue(this, ref _Name); }
			set { NameProperty.UpdatePropertyValue(this, ref _Name, value); }
		}

		private string _Range;
		[Serialize]
		public string Range
		{
			get { return RangeProperty.GetPropertyValue(this, ref _Range); }
			set { RangeProperty.UpdatePropertyValue(this, ref _Range, value); }
		}

		private string _Targets;
		[Serialize]
		public string Targets
		{
			get { return TargetsProperty.GetPropertyValue(this, ref _Targets); }
			set { TargetsProperty.UpdatePropertyValue(this, ref _Targets, value); }
		}

		private string _Description;
		[Serialize]
		public string Description
		{
			get { return DescriptionProperty.GetPropertyValue(this, ref _Description); }
			set { DescriptionProperty.UpdatePropertyValue(this, ref _Description, value); }
		}

		private ObservableList<MonsterPowerAttackNumber> _AttackBonuses;
		/// <summary>
		/// Lazy leaves the list null until it is read and then creates it; each new
		/// MonsterPowerAttackNumber added to it defaults to the attack bonus against AC.
		/// </summary>
		[Serialize, OwnedList, Lazy]
		public ObservableList<MonsterPowerAttackNumber> AttackBonuses
		{
			get { return AttackBonusesProperty.GetPropertyValue(this, ref _AttackBonuses); }
			set { AttackBonusesProperty.UpdatePropertyValue(this, ref _AttackBonuses, value); }
		}

		private MonsterAttackEntry _Hit;
		/// <summary>
		/// Unless the owner's type defines CreateHit, Lazy makes a new MonsterAttackEntry through
		/// its constructor; that entry's Damage, once read, starts with type "None".
		/// </summary>
		[Serialize, OwnedObject, Lazy, NameObject]
		public MonsterAttackEntry Hit
		{
			get { return HitProperty.GetPropertyValue(this, ref _Hit); }
			set { HitProperty.UpdatePropertyValue(this, ref _Hit, value); }
		}

		private MonsterAttackEntry _Miss;
		[Serialize, OwnedObject, Lazy, NameObject]
		public MonsterAttackEntry Miss
		{
			get { return MissProperty.GetPropertyValue(this, ref _Miss); }
			set { MissProperty.UpdatePropertyValue(this, ref _Miss, value); }
		}

		private MonsterAttackEntry _Effect;
		[Serialize, OwnedObject, Lazy, NameObject]
		public MonsterAttackEntry Effect
		{
			get { return EffectProperty.GetPropertyValue(this, ref _Effect); }
			set { EffectProperty.UpdatePropertyValue(this, ref _Effect, value); }
		}

		/// <summary>
		/// Meets ICopyable by handing the other object to CopySerializedProperties.
		/// </summary>
		public virtual void Copy(object other)
		{
			this.CopySerializedProperties(other);
		}
	}
}
