/*
 * Computes a monster's skill as the attack modifier of the ability named by AbilityID, plus 5 when
 * the skill is trained; owners that are not monsters get no value. On attach it keeps the base
 * listeners and adds one on that ability's AttackModifier, which detach removes again.
 */
using System.Runtime.Serialization;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/AdventureTools.Monsters")]
    public class SkillDefinition : CalculatedNumberDefinition<SkillNumber, ICoreGameObject>
    {
        /// <summary>
        /// This is a key into the owner's AbilityScores, and that entry must be an
        /// AbilityScoreNumber or the cast in CalculateOverride throws.
        /// </summary>
        [Serialize] public string AbilityID { get; set; }

        public override double? CalculateOverride(SkillNumber number)
        {
            var owner = GetOwner(number);
            if (owner is Monster m)
            {
                // For example, an attack modifier of 3 gives 8 when trained and 3 when untrained.
                return ((AbilityScoreNumber) m.AbilityScores[AbilityID]).AttackModifier +
                       (number.Trained ? 5 : 0);
            }
            return null;
        }

        public override void AttachToOwnerOverride(SkillNumber number)
        {
            base.AttachToOwnerOverride(number);
            var m = GetOwner(number) as Monster;
            if (m != null)
            {
                AddRecalculatePropertyListener(number, m.AbilityScores[AbilityID], "AttackModifier");
            }
        }

        public override void DetachFromOwnerOverride(SkillNumber number, ICoreGameObject owner)
        {
            base.DetachFromOwnerOverride(number, owner);
            // This reads the owner through GetOwner rather than the owner parameter, so it relies
            // on the number still being attached to its monster during detach.
            var m = GetOwner(number) as Monster;
            if (m != null)
            {
                RemoveRecalculatePropertyListener(number, m.AbilityScores[AbilityID], "AttackModifier");
            }
        }
        
    }
}
