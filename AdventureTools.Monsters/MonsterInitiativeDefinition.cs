using System.Runtime.Serialization;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
    [DataContract]
    public class MonsterInitiativeDefinition : SimpleAdjustableNumberDefinition<SimpleAdjustableNumber, Monster>
    {
        /// <summary>
        /// Ability score whose attack modifier is the initiative (Dexterity).
        /// </summary>
        public const string DexterityID = "AB3";

        public override double? CalculateOverride(SimpleAdjustableNumber number)
        {
            // The attack modifier already holds the ability modifier plus half the level.
            return ((AbilityScoreNumber)GetOwner(number).AbilityScores[DexterityID]).AttackModifier;
        }

        public override void AttachToOwnerOverride(SimpleAdjustableNumber number)
        {
            AddRecalculatePropertyListener(number, GetOwner(number).AbilityScores[DexterityID], "AttackModifier");
        }

        public override void DetachFromOwnerOverride(SimpleAdjustableNumber number, Monster owner)
        {
            RemoveRecalculatePropertyListener(number, owner.AbilityScores[DexterityID], "AttackModifier");
        }
    }
}
