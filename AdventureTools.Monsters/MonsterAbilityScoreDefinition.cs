/*
 * Computes a monster's default ability score as 10 plus half its level, adding 3 to the "AB6"
 * score of a leader and 6 to the score its role names as primary; owners that are not monsters get
 * no value. Attach and detach hook the same three owner properties, so a change to any of them
 * triggers recalculation.
 */
using System.Runtime.Serialization;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
    [DataContract]
    public class MonsterAbilityScoreDefinition : SimpleAdjustableNumberDefinition<AbilityScoreNumber, ICoreGameObject>
    {
        public override double? CalculateOverride(AbilityScoreNumber number)
        {
            var owner = GetOwner(number);
            var m = owner as Monster;
            int? res = null;
            if (m != null)
            {
                // Integer division drops the remainder: level 7 gives 10 + 3 = 13.
                res = (10 + m.Level/2);

                if (m.CombinedIsLeader && number.ID == "AB6")
                    res += 3;

                // The explicit cast requires the role's referenced object to be a MonsterRole; any
                // other type throws here.
                if (m.Role != null && number.ID == ((MonsterRole)m.Role.ReferencedObject).PrimaryAbilityScore)
                    res += 6;
            }
            return res;
        }

        public override void AttachToOwnerOverride(AbilityScoreNumber number)
        {
            AddRecalculatePropertyListener(number, GetOwner(number), "Level");
            AddRecalculatePropertyListener(number, GetOwner(number), "CombinedIsLeader");
            AddRecalculatePropertyListener(number, GetOwner(number), "Role");
        }

        public override void DetachFromOwnerOverride(AbilityScoreNumber number, ICoreGameObject owner)
        {
            RemoveRecalculatePropertyListener(number, owner, "Level");
            RemoveRecalculatePropertyListener(number, owner, "CombinedIsLeader");
            RemoveRecalculatePropertyListener(number, owner, "Role");
        }
    }
}
