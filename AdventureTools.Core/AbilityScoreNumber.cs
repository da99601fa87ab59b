/*
 * Reads its calculated result as an ability score and derives Modifier, floor((score − 10) / 2)
 * with a null score taken as 0, and AttackModifier, which adds half the owner's level, e.g. score
 * 13 at level 5 gives 1 and 3. With no level-bearing owner AttackModifier is 0. The static
 * constructor makes CalculatedValue and Owner changes also reach Modifier for this type.
 */
using System;
using System.Runtime.Serialization;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/AdventureTools.Monsters")]
    public class AbilityScoreNumber : SimpleAdjustableNumber
    {
        [DependentProperty("AttackModifier")]
        public int Modifier { get { return (int)Math.Floor(((CalculatedValue ?? 0) - 10) / 2); } }
        public int AttackModifier
        {
            get
            {
                var owner = OwnershipHelpers.GetOwner<IHaveLevel>(this);
                return owner != null ? Modifier + owner.Level / 2 : 0;
            }
        }

        static AbilityScoreNumber()
        {
            CalculatedNumber.CalculatedValueProperty.AddPropertyStores(typeof(AbilityScoreNumber), new DependentPropertyAttribute("Modifier"));
            BaseOwnedObject<object>.OwnerProperty.AddPropertyStores(typeof(AbilityScoreNumber), new DependentPropertyAttribute("Modifier"));
        }
    }
}
