using System.Runtime.Serialization;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
    [DataContract]
    public class MonsterAttackBonusDefinition : AttackBonusDefinition
    {
        [Serialize(Modes = SerializationMode.XAMLLogFile | SerializationMode.XAMLDatastore)]
        public override double? CalculateOverride(CalculatedNumber number)
        {
            // Numbers not owned by a monster fall back to the base attack-bonus rule.
            var m = number.GetOwner<Monster>();
            if (m == null)
            {
                return base.CalculateOverride(number);
            }

            // Adds the monster's level to the role's base bonus for this ID, so a role value of 5
            // at level 8 gives 13. A monster without a role gets no value.
            return m.Role.ReferencedObject?.AttackBonuses[ID] + m.Level;
        }

        /// <summary>
        /// Role is watched only for monsters, but Level is watched for any owner, matching the
        /// detach below.
        /// </summary>
        public override void AttachToOwnerOverride(CalculatedNumber number)
        {
            var owner = GetOwner(number);
            if (owner is Monster m)
            {
                AddRecalculatePropertyListener(number, m, "Role");
            }

            AddRecalculatePropertyListener(number, owner, "Level");
        }

        public override void DetachFromOwnerOverride(CalculatedNumber number, IBaseGameObject owner)
        {
            if (owner is Monster)
            {
                RemoveRecalculatePropertyListener(number, owner, "Role");
            }

            RemoveRecalculatePropertyListener(number, owner, "Level");
        }
    }
}
