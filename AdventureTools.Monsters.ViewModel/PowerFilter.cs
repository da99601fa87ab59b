/*
 * Filters monster components, powers and traits alike, as shown through IMonsterComponentView. The
 * Type, Action and Usage parts test the component itself. The monster name, role, keyword, origin,
 * level, leader and source parts pass GetMonster as their property getter, so they test the
 * IHavePowers owner instead. The constructor registers every part and then lists which ones appear
 * at the top and which at the bottom.
 */
#region Using Directives

using AdventureTools.Core;
using AdventureTools.Core.ViewModel;
using System;
using System.Linq;
using AlviVik.XAMLUtilities;

#endregion

namespace AdventureTools.Monsters.ViewModel;

/// <summary>
/// Responsible for representing a filter on a set of monster powers
/// </summary>
public class PowerFilter : NamedObjectFilter<MonsterComponent, IMonsterComponentView>
{
    public PowerFilter()
    {
        AdditionalFieldTitle = "Power Comes From...";

        // Appends "Trait" to the power type choices so that traits can also be picked as a type.
        Parts.Add(new PartialMatchStringFilterPart
        {
            FilterPropertyName = "Type",
            Name = "Type",
            ID = "Type",
            Choices = MonsterPowerView.TypeChoices.Concat(new[] { "Trait" })
        });

        // Action and Usage are tagged with ObjectType MonsterPower, whose properties they read.
        // Type needs no tag because IMonsterComponentView declares Type for every component.
        Parts.Add(new PartialMatchStringFilterPart
        {
            FilterPropertyName = "Action",
            Name = "Action",
            ID = "Action",
            ObjectType = typeof(MonsterPower),
            Choices = MonsterPowerView.ActionChoices,
        });

        Parts.Add(new PartialMatchStringFilterPart
        {
            FilterPropertyName = "Usage",
            Name = "Usage",
            ID = "Usage",
            ObjectType = typeof(MonsterPower),
            Choices = MonsterPowerView.UsageChoices,
        });

        // Filters on the owner's Name, so its ID is "MonsterName" to keep it apart from the
        // component's own Name part in the layout lists.
        Parts.Add(new PartialMatchStringFilterPart
        {
            FilterPropertyName = "Name",
            Name = "Monster Name",
            ID = "MonsterName",
            PropertyObjectGetter = GetMonster,
            ObjectType = typeof(IHavePowers),
        });

        Parts.Add(new ReferencedObjectNameFilterPart<MonsterRole, PrimaryRole>()
        {
            FilterPropertyName = nameof(Monster.Role),
            ID = "Role",
            Name = "Monster Role",
            PropertyObjectGetter = GetMonster,
            ObjectType = typeof(IHavePowers),
        });

        Parts.Add(new ReferencedObjectNameFilterPart<MonsterKeyword, Keyword>()
        {
            FilterPropertyName = nameof(Monster.Keywords),
            ID = "Keywords",
            Name = "Monster Keyword",
            PropertyObjectGetter = GetMonster,
            ObjectType = typeof(IHavePowers),
        });

        Parts.Add(new ReferencedObjectNameFilterPart<MonsterOrigin, MonsterOrigin>()
        {
            FilterPropertyName = nameof(Monster.Origin),
            Name = "Monster Origin",
            ID = "Origin",
            PropertyObjectGetter = GetMonster,
            ObjectType = typeof(IHavePowers),
        });

        // Level is a numeric range from 1 to 99, tested on the owner's Level.
        Parts.Add(new RangeFilterPart
        {
            MinimumRangeValue = 1,
            MaximumRangeValue = 99,
            FilterPropertyName = nameof(Monster.Level),
            Name = "Level",
            ID = "Level",
            PropertyObjectGetter = GetMonster,
            ObjectType = typeof(IHavePowers),
        });

        Parts.Add(new ChoiceFilterPart<bool, bool>
        {
            FilterPropertyName = nameof(Monster.IsLeader),
            Name = "Leader",
            ID = "Leader",
            Choices = EmptyYesNo(),
            PropertyObjectGetter = GetMonster,
            ObjectType = typeof(IHavePowers),
        });


        Parts.Add(new ReferencedObjectNameFilterPart<SourceBook, SourceBook>()
        {
            FilterPropertyName = nameof(Monster.SourceBook),
            ID = "Source",
            Name = "Source",
            PropertyObjectGetter = GetMonster,
            ObjectType = typeof(IHavePowers),
        });

        // Entries match part IDs: nameof(MonsterPowerView.MonsterName) gives "MonsterName" and
        // nameof(Monster.Role) gives "Role", the same IDs set above.
        TopPartNames = new[] { nameof(IMonsterComponentView.Name), nameof(IMonsterComponentView.Type),
            nameof(MonsterPower.Action), nameof(MonsterPower.Usage), };
        BottomPartNames = new[] { nameof(MonsterPowerView.MonsterName), nameof(Monster.Role),
            nameof(Monster.Keywords), nameof(Monster.Origin), nameof(Monster.Level),
            "Leader", "Source", };
    }

    /// <summary>
    /// Casts the wrapped model to MonsterComponent and returns the IHavePowers that owns it. The
    /// owner-based parts then read their property from that owner.
    /// </summary>
    private object? GetMonster(IWrapperViewModel wrapper)
    {
        var power = wrapper.Model as MonsterComponent;
        return power.GetOwner<IHavePowers>();
    }
}
