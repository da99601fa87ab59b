/*
 * Takes a monster's saving throw bonus from its group role, with no value for other owners.
 * Recalculation follows the owner's GroupRole and EliteUpgradeID. New numbers are created as
 * DetailedCalculatedNumber instances.
 */
using System.Runtime.Serialization;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{

    [DataContract]
    public class MonsterSavingThrowDefinition : CalculatedNumberDefinition<CalculatedNumber, ICoreGameObject>
    {
        public override double? CalculateOverride(CalculatedNumber number)
        {
            var owner = GetOwner(number);
            if (owner is Monster)
            {
                // The monster's GroupRole and its referenced object must both be non-null.
                return ((Monster)owner).GroupRole.ReferencedObject.SavingThrows;
            }
            return null;
        }

        public override void AttachToOwnerOverride(CalculatedNumber number)
        {
            // Listeners are added for any owner type, unlike the calculation, which only reads
            // monsters.
            AddRecalculatePropertyListener(number, GetOwner(number), "GroupRole");
            AddRecalculatePropertyListener(number, GetOwner(number), "EliteUpgradeID");
        }

        public override void DetachFromOwnerOverride(CalculatedNumber number, ICoreGameObject owner)
        {
            RemoveRecalculatePropertyListener(number, owner, "GroupRole");
            RemoveRecalculatePropertyListener(number, owner, "EliteUpgradeID");
        }

        /// <summary>
        /// Overrides the base factory, so every number made through it is a
        /// DetailedCalculatedNumber.
        /// </summary>
        public override CalculatedNumber CreateNew()
        {
            return new DetailedCalculatedNumber();
        }
    }
}
