#region Using Directives

using AdventureTools.Core.ViewModel;
using AlviVik.XAMLUtilities;

#endregion

namespace AdventureTools.Monsters.ViewModel
{
    /// <summary>
    /// Responsible for a view of a component of a monster
    /// </summary>
    public interface IMonsterComponentView : IEditableViewModel, INamedObject
    {
        /// <summary>
        /// The owning monster's level, so a component can be sorted or filtered by it.
        /// </summary>
        int MonsterLevel { get; }
        /// <summary>
        /// Settable, unlike the other members, so a list can group components under a header it
        /// assigns.
        /// </summary>
        string GroupHeader { get; set; }
        string Type { get; }
        string MonsterName { get; }
    }
}
