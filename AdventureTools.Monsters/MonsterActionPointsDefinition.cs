/*
 * Takes a monster's action points straight from the group role it references, recalculating when
 * the monster's GroupRole or EliteUpgradeID property changes.
 */
using System.Runtime.Serialization;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{

    [DataContract]
    public class MonsterActionPointsDefinition : CalculatedNumberDefinition<CalculatedNumber, Monster>
    {
        public override double? CalculateOverride(CalculatedNumber number)
        {
            Monster m = GetOwner(number);
            // There are no null checks, so the owner, its GroupRole and the referenced role object
            // must all be set, or this throws.
            return m.GroupRole.ReferencedObject.ActionPoints;
        }

        public override void AttachToOwnerOverride(CalculatedNumber number)
        {
            AddRecalculatePropertyListener(number, GetOwner(number), "GroupRole");
            AddRecalculatePropertyListener(number, GetOwner(number), "EliteUpgradeID");
        }

        public override void DetachFromOwnerOverride(CalculatedNumber number, Monster owner)
        {
            RemoveRecalculatePropertyListener(number, owner, "GroupRole");
            RemoveRecalculatePropertyListener(number, owner, "EliteUpgradeID");
        }
    }
}
