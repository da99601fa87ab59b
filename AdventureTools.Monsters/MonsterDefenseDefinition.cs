/*
 * Computes a monster's defense as its level plus the role's bonus for this defense's ID. When this
 * defense names relevant abilities, it adds 1 if its best ability modifier beats the best of every
 * other such defense, and subtracts 1 if it falls below all of them. Each defense reads the other
 * definitions through the monster's Defenses collection. For that reason, recalculation is wired
 * to the ability scores used by all monster defense definitions, not just its own.
 */
using AdventureTools.Core;
using System.Linq;
using System.Runtime.Serialization;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
    [DataContract]
    public class MonsterDefenseDefinition : SimpleAdjustableNumberDefinition<SimpleAdjustableNumber, Monster>
    {
        /// <summary>
        /// These are ability score IDs looked up in the owner's AbilityScores; null turns off the
        /// comparison step.
        /// </summary>
        [Serialize]
        public string[] RelevantAbilities { get; set; }
        
        public override double? CalculateOverride(SimpleAdjustableNumber number)
        {
            MonsterRole role;
            double defense;
            {
                var monster = GetOwner(number);
                role = monster.Role.ReferencedObject as MonsterRole;
                // There is no value when the role's referenced object is not a MonsterRole; Role
                // itself must be non-null.
                if (role == null)
                    return null;

                // For example, level 8 with a role bonus of 4 gives 12 before any adjustment.
                defense = monster.Level + role.DefenseBonuses[number.ID];
                if (RelevantAbilities != null)
                {
                    var highest = GetHighestScore(monster);

                    // For every other defense whose definition also has relevant abilities, this
                    // takes its highest-modifier score and sorts the results ascending by
                    // modifier, so the first item is the weakest rival and the last the strongest.
                    var orderedScores = (from other
                                            in monster.Defenses.Values.Select(d => new { defense = d, definition = d.Definition as MonsterDefenseDefinition })
                                         where other.definition != this && other.definition.RelevantAbilities != null
                                         select new { other, highest = other.definition.GetHighestScore(monster) })
                            .Where(scored => scored.highest != null)
                            .OrderBy(scored => scored.highest.Modifier)
                            .Select(scored => scored.highest)
                            .ToArray();

                    if (orderedScores.Length > 0)
                    {
                        // Ties leave the value unchanged: with a best modifier of 3 against rivals
                        // of 1 and 3 neither step applies, while against rivals of 1 and 2 it gets
                        // +1.
                        if (highest.Modifier > orderedScores[orderedScores.Length - 1].Modifier)
                            defense++;
                        if (highest.Modifier < orderedScores[0].Modifier)
                            defense--;
                    }
                }
            }

            return defense;
        }

        /// <summary>
        /// Returns the first score with the largest Modifier among RelevantAbilities, so on a tie
        /// the earlier-listed ability wins; it returns null for an empty list, and
        /// RelevantAbilities must be non-null.
        /// </summary>
        public AbilityScoreNumber GetHighestScore(Monster owner)
        {
            AbilityScoreNumber highest = null;
            foreach (var relevantAbility in RelevantAbilities)
            {
                var a = owner.AbilityScores[relevantAbility] as AbilityScoreNumber;
                if (highest == null || a.Modifier > highest.Modifier)
                    highest = a;
            }

            return highest;
        }

        /// <summary>
        /// The relevant abilities of every monster defense definition, each once.
        /// </summary>
        private static string[] GetComparedAbilities()
        {
            return ModelRoots<CoreData>.Instance.CalculatedNumberDefinitions.OfType<MonsterDefenseDefinition>()
                .Where(d => d.RelevantAbilities != null).SelectMany(d => d.RelevantAbilities).Distinct().ToArray();
        }

        public override void AttachToOwnerOverride(SimpleAdjustableNumber number)
        {
            var m = GetOwner(number);
            // This listens on the Role reference's ReferencedObject, not the monster's Role
            // property, so pointing the reference at another role triggers recalculation.
            AddRecalculatePropertyListener(number, m.Role, "ReferencedObject");
            AddRecalculatePropertyListener(number, m,"Level");
            AddRecalculatePropertyListener(number,m,"Template");
            if (RelevantAbilities != null)
            {
                foreach (var relevantAbility in GetComparedAbilities())
                {
                    // The abilities of every monster defense are watched, because the +1/-1
                    // comparison also reads the other defenses' scores.
                    AddRecalculatePropertyListener(number, m.AbilityScores[relevantAbility], "CalculatedValue");
                }
            }
        }

        /// <summary>
        /// Both attach and detach read GetComparedAbilities, so the listeners removed match those
        /// added only if the set of defense definitions in CoreData is unchanged since attach.
        /// </summary>
        public override void DetachFromOwnerOverride(SimpleAdjustableNumber number, Monster owner)
        {
            RemoveRecalculatePropertyListener(number, owner.Role, "ReferencedObject");
            RemoveRecalculatePropertyListener(number, owner, "Level");
            RemoveRecalculatePropertyListener(number, owner, "Template");
            if (RelevantAbilities != null)
            {
                foreach (var relevantAbility in GetComparedAbilities())
                {
                    RemoveRecalculatePropertyListener(number, owner.AbilityScores[relevantAbility], "CalculatedValue");
                }
            }
        }
    }
}
