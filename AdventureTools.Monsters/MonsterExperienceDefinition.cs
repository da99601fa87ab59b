/*
 * Specializes the shared experience calculation for monsters. The base class receives the group
 * role ID from the monster's GroupRole reference, and recalculation is triggered by the monster's
 * Level, GroupRole and EliteUpgradeID. Bonuses created by default are percentage-based.
 */
using System.Runtime.Serialization;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
    [DataContract]
    public class MonsterExperienceDefinition : ExperienceDefinition<Monster>
    {
        protected override string GetGroupRole(CalculatedNumber number, Monster owner)
        {
            // Returns the stored ID rather than the referenced object, so no role lookup is
            // needed.
            return owner.GroupRole.ReferencedID;
        }

        public override void AttachToOwnerOverride(CalculatedNumber number)
        {
            AddRecalculatePropertyListener(number, GetOwner(number), "Level");
            AddRecalculatePropertyListener(number, GetOwner(number), "GroupRole");
            AddRecalculatePropertyListener(number, GetOwner(number), "EliteUpgradeID");
        }

        public override void DetachFromOwnerOverride(CalculatedNumber number, Monster owner)
        {
            RemoveRecalculatePropertyListener(number, owner, "Level");
            RemoveRecalculatePropertyListener(number, owner, "GroupRole");
            RemoveRecalculatePropertyListener(number, owner, "EliteUpgradeID");
        }

        /// <summary>
        /// Bonuses made through this method are percentage bonuses whose Name and ID are both "Ad
        /// hoc".
        /// </summary>
        public override NumberBonusBase CreateDefaultBonus(CalculatedNumber number)
        {
            return new PercentageNumberBonus()
            {
                Name = "Ad hoc",
                ID = "Ad hoc"
            };
        }
    }
}
