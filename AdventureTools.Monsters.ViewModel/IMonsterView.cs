#region Using Directives

using AlviVik.XAMLUtilities;

#endregion

namespace AdventureTools.Monsters.ViewModel
{
    /// <summary>
    /// Responsible for a view of a whole monster
    /// </summary>
    public interface IMonsterView : IRootEditableViewModel, INamedObject
    {
    }
}
