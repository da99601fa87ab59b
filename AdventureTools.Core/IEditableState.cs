/*
 * Editable view-model state that is owned and exposes an edit command.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	public interface IEditableState : IHaveState, IViewModel, IViewID, IOwnedObject
	{
		EditCommand EditCommand { get; }
	}
}
