/*
 * Holds an optional icon with change notification. While it is unset, each read returns a new
 * IconView for the edit icon key.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core.ViewModel {
	public class GrabHandle :NotifyPropertyChangedBase {
		private object icon;
		public GrabHandle() { }

		public object Icon {
			get { return (this.icon == null) ? new IconView(EditCommand.EditIconKey) : this.icon; }
			set { this.UpdatePropertyValue(nameof(Icon), ref this.icon, value); }
		}
	}
}
