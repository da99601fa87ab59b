/*
 * Declares marker types over TemplateViewBase that add no behavior of their own. Each one passes
 * an optional model straight to the base. Because they differ only in type, anything keyed on type
 * can present the same object differently as state, header, filter, summary, detailed summary,
 * scroll, application or component-summary content.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core.ViewModel {
	public class StateView :TemplateViewBase {
		public StateView() { }
		public StateView(object model) : base(model) { }
	}
	public class HeaderView : TemplateViewBase {
		public HeaderView() { }
		public HeaderView(object model) : base(model) { }
	}
	public class FilterView : TemplateViewBase {
		public FilterView() { }
		public FilterView(object model) : base(model) { }
	}
	public class SummaryView : TemplateViewBase {
		public SummaryView() { }
		public SummaryView(object model) : base(model) { }
	}
	public class DetailedSummaryView : TemplateViewBase {
		public DetailedSummaryView() { }
		public DetailedSummaryView(object model) : base(model) { }
	}
	public class ScrollView : TemplateViewBase {
		public ScrollView() { }
		public ScrollView(object model) : base(model) { }
	}
	public class ApplicationView : TemplateViewBase {
		public ApplicationView() { }
		public ApplicationView(object model) : base(model) { }
	}
	public class EditableComponentSummaryView : TemplateViewBase {
		public EditableComponentSummaryView() { }
		public EditableComponentSummaryView(object model) : base(model) { }
	}
}
