/*
 * Declares a serializable monster power attack definition that adds nothing to
 * AttackNumberDefinition.
 */
using System.Runtime.Serialization;
using AdventureTools.Core;

namespace AdventureTools.Monsters
{
    [DataContract]
    public class MonsterPowerAttackBonusDefinition : AttackNumberDefinition
    {
    }
}
