using System.Runtime.Serialization;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
    [DataContract]
    public class MonsterHitPointsDefinition : SimpleAdjustableNumberDefinition<SimpleAdjustableNumber, Monster>
    {
        /// <summary>
        /// Ability score whose value is added to the hit points (Constitution).
        /// </summary>
        public const string ConstitutionID = "AB2";

        public override double? CalculateOverride(SimpleAdjustableNumber number)
        {
            var monster = GetOwner(number);
            // A minion has a single hit point.
            if (monster.GroupRole.ReferencedID == GroupRole.Minion)
                return 1;
            var role = monster.Role.ReferencedObject as MonsterRole;
            if (role == null)
                return null;

            // The role's hit points come once at the start and once per level: a level 3 brute
            // (10 per level) with Constitution 16 has 4 * 10 + 16 = 56.
            double hp = (monster.Level + 1) * role.HitPointsPerLevel + monster.AbilityScores[ConstitutionID].SafeValue;
            var groupRole = monster.GroupRole.ReferencedObject;
            return groupRole != null ? hp * groupRole.HitPointMultiplier : hp;
        }

        public override void AttachToOwnerOverride(SimpleAdjustableNumber number)
        {
            var m = GetOwner(number);
            AddRecalculatePropertyListener(number, m, "Level");
            AddRecalculatePropertyListener(number, m.Role, "ReferencedObject");
            AddRecalculatePropertyListener(number, m.GroupRole, "ReferencedObject");
            AddRecalculatePropertyListener(number, m.AbilityScores[ConstitutionID], "CalculatedValue");
        }

        public override void DetachFromOwnerOverride(SimpleAdjustableNumber number, Monster owner)
        {
            RemoveRecalculatePropertyListener(number, owner, "Level");
            RemoveRecalculatePropertyListener(number, owner.Role, "ReferencedObject");
            RemoveRecalculatePropertyListener(number, owner.GroupRole, "ReferencedObject");
            RemoveRecalculatePropertyListener(number, owner.AbilityScores[ConstitutionID], "CalculatedValue");
        }
    }
}
