/*
 * Adds to the shared component fields what a power needs in order to be used: the action it takes,
 * an optional trigger, usage and its details, requirements, and its attack blocks. Like
 * MonsterAttackEntry, it implements IHaveAttacks and exposes an ObservableList<MonsterAttack>
 * named Attacks, so a power's attacks and an entry's secondary attacks have the same shape. Copy
 * is inherited from MonsterComponent and passes the concrete power to CopySerializedProperties.
 */
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
	/// <summary>
	/// A monster power; its numbers live in its attacks.
	/// </summary>
	public class MonsterPower : MonsterComponent, IHaveAttacks
	{
		/// <summary>
		/// Keyed by MonsterPower rather than MonsterComponent, since these properties are declared
		/// here.
		/// </summary>
		public static PropertyUpdatePropertyData ActionProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterPower), "Action");
		public static PropertyUpdatePropertyData TriggerProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterPower), "Trigger");
		public static PropertyUpdatePropertyData UsageProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterPower), "Usage");
		public static PropertyUpdatePropertyData UsageDetailsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterPower), "UsageDetails");
		public static PropertyUpdatePropertyData RequirementsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterPower), "Requirements");
		public static PropertyUpdatePropertyData AttacksProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterPower), "Attacks");

		public MonsterPower()
		{
		}

		private string _Action;
		[Serialize]
		public string Action
		{
			get { return ActionProperty.GetPropertyValue(this, ref _Action); }
			set { ActionProperty.UpdatePropertyValue(this, ref _Action, value); }
		}

		/// <summary>
		/// Null when the power has no trigger.
		/// </summary>
		private string _Trigger;
		[Serialize]
		public string Trigger
		{
			get { return TriggerProperty.GetPropertyValue(this, ref _Trigger); }
			set { TriggerProperty.UpdatePropertyValue(this, ref _Trigger, value); }
		}

		private string _Usage;
		[Serialize]
		public string Usage
		{
			get { return UsageProperty.GetPropertyValue(this, ref _Usage); }
			set { UsageProperty.UpdatePropertyValue(this, ref _Usage, value); }
		}

		private string _UsageDetails;
		[Serialize]
		public string UsageDetails
		{
			get { return UsageDetailsProperty.GetPropertyValue(this, ref _UsageDetails); }
			set { UsageDetailsProperty.UpdatePropertyValue(this, ref _UsageDetails, value); }
		}

		private string _Requirements;
		[Serialize]
		public string Requirements
		{
			get { return RequirementsProperty.GetPropertyValue(this, ref _Requirements); }
			set { RequirementsProperty.UpdatePropertyValue(this, ref _Requirements, value); }
		}

		private ObservableList<MonsterAttack> _Attacks;
		/// <summary>
		/// Lazy makes an empty list the first time it is read, so a new power starts with no attack
		/// blocks rather than a null list.
		/// </summary>
		[Serialize, OwnedList, Lazy]
		public ObservableList<MonsterAttack> Attacks
		{
			get { return AttacksProperty.GetPropertyValue(this, ref _Attacks); }
			set { AttacksProperty.UpdatePropertyValue(this, ref _Attacks, value); }
		}
	}
}
