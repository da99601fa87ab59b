/*
 * Gives a monster a resistance of five per tier, recalculating when its Level changes. For owners
 * that are not monsters it yields no value and registers no listener.
 */
using System.Runtime.Serialization;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
    [DataContract]
    public class MonsterResistanceDefinition : CalculatedNumberDefinition<CalculatedNumber, ICoreGameObject>
    {
        public override double? CalculateOverride(CalculatedNumber number)
        {
            var owner = GetOwner(number);
            var m = owner as Monster;
            if (m != null)
                return m.GetTier() * 5;
            return null;
        }

        public override void AttachToOwnerOverride(CalculatedNumber number)
        {
            var m = GetOwner(number) as Monster;
            if (m != null)
            {
                AddRecalculatePropertyListener(number, m, "Level");
            }
        }

        public override void DetachFromOwnerOverride(CalculatedNumber number, ICoreGameObject owner)
        {
            Monster m = owner as Monster;
            if (m != null)
            {
                // This passes owner, the same instance as m, so the listener is removed from the
                // object it was added to.
                RemoveRecalculatePropertyListener(number, owner, "Level");
            }
        }
    }
}
