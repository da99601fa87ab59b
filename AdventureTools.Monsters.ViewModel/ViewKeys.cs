#region Using Directives

using System.Windows;
using AlviVik.XAMLUtilities;

#endregion

namespace AdventureTools.Monsters.ViewModel;

/// <summary>
/// Provides the keys for views in the main file
/// </summary>
public static class ViewKeys
{
    /// <summary>
    /// Gets the key used for loading a content selection with the main border
    /// </summary>
    public static ResourceKey MainContentSelectionKey = new ViewKey("MainContentSelection");

    /// <summary>
    /// Gets the key used for loading a content selection for powers
    /// </summary>
    public static ResourceKey MonsterPowersKey = new ViewKey("Powers");

    /// <summary>
    /// Gets the key used for loading a content selection for an expandable group
    /// </summary>
    public static ResourceKey ExpandableGroupKey = new ViewKey("ExpandableGroup");

    /// <summary>
    /// Gets the key used for loading a content selection for an empty list
    /// </summary>
    public static ResourceKey HideEmptyListKey = new ViewKey("HideEmptyList");

    /// <summary>
    /// Gets the key used for loading all scoring ability views
    /// </summary>
    public static ResourceKey ScoresKey = new ViewKey("Scores");

    /// <summary>
    /// Undocumented keys name shared views by the names used in the main resource file; renaming
    /// the string breaks the view lookup.
    /// </summary>
    public static ResourceKey MainEditPaneKey = new ViewKey("MainEditPane");

    /// <summary>
    /// The borderless and bordered keys select edit layouts; "BorderedEdit" is the same string that
    /// ItemAndQuantityEditView sets as its ViewID.
    /// </summary>
    public static ResourceKey BorderlessEditKey = new ViewKey("BorderlessEdit");

    public static ResourceKey BorderedEditKey = new ViewKey("BorderedEdit");

    /// <summary>
    /// Gets the key of the command to remove a view model from ownership
    /// </summary>
    public static ResourceKey HoldingPenCommandKey = new ViewKey("Holding Pen", "ChangeState");
    /// <summary>
    /// The keys below are looked up by name, so each string must match a resource entry exactly.
    /// </summary>
    public static ResourceKey RightPaneFilterableListKey = new ViewKey("FilterableList");
    public static ResourceKey FilterableListRightPreviewKey = new ViewKey("FilterableListRightPreview");
    public static ResourceKey TextBlockKey = new ViewKey("TextBlock");
    public static ResourceKey EditingRootKey = new ViewKey("EditingRoot");
    public static ResourceKey GoldRoundedBoxBorderKey = new ViewKey("GoldRoundedBoxBorder");
}
