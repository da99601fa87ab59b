/*
 * Computes a monster's bloodied value as half its calculated hit points, with no value for minions
 * or when hit points are unknown. It listens to the hit point number's own CalculatedValue as well
 * as the owner's GroupRole, so it follows hit point changes from any cause.
 */
using System.Runtime.Serialization;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
    [DataContract]
    public class MonsterBloodiedDefinition : CalculatedNumberDefinition<CalculatedNumber, Monster>
    {
        public override double? CalculateOverride(CalculatedNumber number)
        {
            var m = GetOwner(number);
            if (m.GroupRole.ReferencedID == GroupRole.Minion)
                return null;
            var hp = GetOwner(number).HitPoints.CalculatedValue;
            if (hp == null)
                return null;
            // Dividing by 2.0 keeps the fraction: 45 hit points give 22.5.
            return hp/2.0;
        }

        public override void AttachToOwnerOverride(CalculatedNumber number)
        {
            AddRecalculatePropertyListener(number, GetOwner(number).HitPoints, "CalculatedValue");
            AddRecalculatePropertyListener(number, GetOwner(number), "GroupRole");
        }

        public override void DetachFromOwnerOverride(CalculatedNumber number, Monster owner)
        {
            RemoveRecalculatePropertyListener(number, owner.HitPoints, "CalculatedValue");
            RemoveRecalculatePropertyListener(number, owner, "GroupRole");
        }
    }
}
