using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
	/// <summary>
	/// An effect the monster keeps up by spending an action.
	/// </summary>
	public class MonsterSustainEffect : MonsterAttackEntry
	{
		public static PropertyUpdatePropertyData ActionProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterSustainEffect), "Action");

		public MonsterSustainEffect()
		{
		}

		private string _Action;
		[Serialize]
		public string Action
		{
			get { return ActionProperty.GetPropertyValue(this, ref _Action); }
			set { ActionProperty.UpdatePropertyValue(this, ref _Action, value); }
		}
	}
}
