using AlviVik.XAMLUtilities;

namespace AdventureTools.Core.ViewModel
{
    /// <summary>
    /// Marks a state that is an open edit panel (an edit transaction in progress), as opposed to
    /// IEditableState, the host that owns the EditCommand and shows such panels.
    /// </summary>
    public interface IEditState : IState, IHaveState
    {
    }
}
