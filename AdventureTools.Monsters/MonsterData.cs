/*
 * Extends the base model root's known-type list with the types monster objects are built from: the
 * monster and its parts, power blocks and entries, number definitions, and core types such as
 * keywords and calculated numbers.
 */
using System;
using System.Collections.Generic;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
	/// <summary>
	/// Root of the monster model. Monster roles and the monster number definitions are stored in
	/// the core lists, but their types are registered here.
	/// </summary>
	public class MonsterData : ModelRoot
	{
		/// <summary>
		/// Takes the base list and appends to it, so base types come first; a new monster model
		/// class needs its own line here to be listed.
		/// </summary>
		public override IList<Type> GetKnownTypes()
		{
			IList<Type> ret = base.GetKnownTypes();
			ret.Add(typeof(Monster));
			ret.Add(typeof(MonsterType));
			ret.Add(typeof(MonsterOrigin));
			ret.Add(typeof(Sense));
			ret.Add(typeof(SenseReference));
			ret.Add(typeof(MonsterRole));
			ret.Add(typeof(MonsterPower));
			ret.Add(typeof(MonsterTrait));
			ret.Add(typeof(MonsterAttack));
			ret.Add(typeof(MonsterAttackEntry));
			ret.Add(typeof(MonsterSustainEffect));
			ret.Add(typeof(MonsterSavingThrow));
			ret.Add(typeof(MonsterPowerAttackNumber));
			ret.Add(typeof(MonsterAbilityScoreDefinition));
			ret.Add(typeof(MonsterActionPointsDefinition));
			ret.Add(typeof(MonsterAttackBonusDefinition));
			ret.Add(typeof(MonsterBloodiedDefinition));
			ret.Add(typeof(MonsterDefenseDefinition));
			ret.Add(typeof(MonsterExperienceDefinition));
			ret.Add(typeof(MonsterPowerAttackBonusDefinition));
			ret.Add(typeof(MonsterResistanceDefinition));
			ret.Add(typeof(MonsterSavingThrowDefinition));
			ret.Add(typeof(MonsterHitPointsDefinition));
			ret.Add(typeof(MonsterInitiativeDefinition));
			ret.Add(typeof(SkillDefinition));
			// Core types the core root does not register.
			ret.Add(typeof(MonsterKeyword));
			ret.Add(typeof(PowerKeyword));
			ret.Add(typeof(CreatureSpeed));
			// Generic types are listed in closed form, here over PowerKeyword.
			ret.Add(typeof(CreatureSusceptibility<PowerKeyword>));
			ret.Add(typeof(ItemAndQuantity));
			ret.Add(typeof(DetailedCalculatedNumber));
			ret.Add(typeof(AverageDamageNumber));
			ret.Add(typeof(AttackNumber));
			ret.Add(typeof(TieredNumberBonus));
			ret.Add(typeof(CalculatedNumberCollection));
			ret.Add(typeof(MonsterSpeedDefinition));
			ret.Add(typeof(DefaultCalculatedNumberDefinition));
			// Returns the same list object the base call gave, now extended.
			return ret;
		}
	}
}
