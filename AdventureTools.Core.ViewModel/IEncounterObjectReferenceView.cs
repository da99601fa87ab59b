/*
 * Lets a wrapper view model build a summary of its model's identity.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core.ViewModel {
	public interface IEncounterObjectReferenceView : IWrapperViewModel {
		ICreateSummary CreateModelIdentityView();
	}
}
