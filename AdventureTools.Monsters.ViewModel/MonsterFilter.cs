/*
 * Filters monsters by adding Secondary Role, Size, Origin and Leader parts to those the base
 * filter provides, then splitting the parts into a top group and a bottom group. Size, Origin and
 * Leader come from a public static helper that takes any part list, so the same three parts can be
 * added to another filter.
 */
#region Using Directives

using AdventureTools.Core;
using AdventureTools.Core.ViewModel;
using System.Collections.Generic;
using AlviVik.XAMLUtilities;

#endregion

namespace AdventureTools.Monsters.ViewModel;

/// <summary>
/// Responsible for representing a filter on a set of monsters
/// </summary>
public class MonsterFilter : BaseUserObjectFilter<Monster, MonsterView, MonsterRole, MonsterKeyword>
{
    public static void InitializeMonsterSpecificFilterParts(IList<FilterPart> parts)
    {
        parts.Add(new ReferencedObjectNameFilterPart<CreatureSize, CreatureSize>()
        {
            FilterPropertyName =nameof(Monster.Size),
            Name = "Size",
            ID = "Size",
        });
        parts.Add(new ReferencedObjectNameFilterPart<MonsterOrigin, MonsterOrigin>()
        {
            FilterPropertyName =nameof(Monster.Origin),
            Name = "Origin",
            ID = "Origin",
        });
        parts.Add(new ChoiceFilterPart<bool, bool>
        {
            FilterPropertyName = nameof(Monster.IsLeader),
            Name = "Leader",
            ID = "Leader",
            Choices = EmptyYesNo(),
        });
    }

    public MonsterFilter()
    {
        // Secondary Role reads GroupRole from the MonsterView, not from the Monster model.
        Parts.Add(new ReferencedObjectNameFilterPart<GroupRole, GroupRole>()
        {
            FilterPropertyName = nameof(MonsterView.GroupRole),
            Name = "Secondary Role",
            ID = "SecondaryRole",

        });
        InitializeMonsterSpecificFilterParts(Parts);
        // "Custom" and "Source" are parts added by the base filter.
        TopPartNames = new[] { nameof(IMonsterView.Name), "Custom", nameof(Monster.Level) };
        // Entries match part IDs. For example, nameof(Monster.Size) gives "Size", the ID set
        // above, while "SecondaryRole" and "Leader" are spelled out because they differ from the
        // property names.
        BottomPartNames = new[] { nameof(Monster.Role), nameof(Monster.Keywords), nameof(Monster.Size),
            nameof(Monster.Origin), "SecondaryRole", "Leader", "Source", };

    }
}
