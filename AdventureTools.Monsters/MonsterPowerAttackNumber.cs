using System.Runtime.Serialization;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
	/// <summary>
	/// Attack bonus of a monster power's attack; it reads the monster's attack bonus against the
	/// chosen defense.
	/// </summary>
	[DataContract]
	public class MonsterPowerAttackNumber : AttackNumber
	{
		public MonsterPowerAttackNumber()
		{
		}

		/// <summary>
		/// A new monster attack goes against AC, through the monster's own AC attack bonus.
		/// </summary>
		protected override ObjectReference<AttackBonusDefinition, CalculatedNumberDefinition> CreateDefense()
		{
			return new ObjectReference<AttackBonusDefinition, CalculatedNumberDefinition>() { ReferencedID = "ADE5" };
		}
	}
}
