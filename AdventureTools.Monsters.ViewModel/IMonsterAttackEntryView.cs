#region Using Directives

using AlviVik.XAMLUtilities;

#endregion

namespace AdventureTools.Monsters.ViewModel
{
    /// <summary>
    /// Marks a view of a monster attack entry, so nested entry views can be counted along the
    /// owner chain.
    /// </summary>
    public interface IMonsterAttackEntryView : IEditableViewModel
    {
    }
}
