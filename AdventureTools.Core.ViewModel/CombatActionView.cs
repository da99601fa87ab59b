/*
 * Edits and summarizes skill checks. SkillCheckView exposes the model's skill names and difficulty
 * classes as editable lists and renders both as one styled paragraph, with the two parts separated
 * by a line break. PerceptionSkillCheckView keeps only the DC list and shows a fixed bold
 * "Perception" label in place of skill names. DifficultyClassView wraps one DC, reuses the editors
 * of a DetailedCalculatedNumberView, and rebuilds them when the DC's Adjustment changes.
 */
using System.Collections.Generic;
using System.Linq;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core.ViewModel {
	public class SkillCheckView : EditableViewModel<SkillCheck>, ICreateSummary {
		public SkillCheckView() : this(null) { }
		public SkillCheckView(SkillCheck model) : base(model) { this.Name = "Skill Check"; }

		protected override SkillCheck CreateNewModel() {
			var model = base.CreateNewModel();
			// Seeds a new check with the alphabetically first skill name among definitions whose
			// ID starts with "SK". With Stealth and Athletics it adds Athletics, and First throws
			// if no such definition exists.
			model.Skills.Add((from d in ModelRoots<CoreData>.Instance.CalculatedNumberDefinitions
							 where d.ID.StartsWith("SK")
							 let n = d.Name
							 orderby n
							 select n).First());
			return model;
		}

		protected override IEnumerable<object> CreateEditableComponents() {
			yield return new ListViewModel("Skills", TransformedListHelpers.GetViewModel<ChoiceView>(
				this.Model.Skills,
				this,
				view => {
					// The query is deferred, so the skill choices are read again from CoreData
					// each time a ChoiceView enumerates them.
					view.IsEditable = true;
					view.Choices = from d in ModelRoots<CoreData>.Instance.CalculatedNumberDefinitions
								   where d.ID.StartsWith("SK")
								   let n = d.Name
								   orderby n
								   select n;
				})) { ItemContainerStyleSelector = new ByKeyStyleSelector("EditListItemStyle") };

			yield return new ListViewModel("DCs", TransformedListHelpers.GetViewModel<DifficultyClassView>(this.Model.DifficultyClasses, this)) { ItemContainerStyleSelector = new ByKeyStyleSelector("EditListItemStyle") };
		}

		/// <summary>
		/// This is virtual because the base CreateSkillsInline is private, so a subclass can only
		/// change the skills line by overriding this method.
		/// </summary>
		public virtual IEnumerable<System.Windows.Documents.Block> CreateSummary(SummaryOptions options) {
			yield return new System.Windows.Documents.Paragraph(
				FormattingHelpers.JoinEntries(() => { return new System.Windows.Documents.LineBreak(); },
				new System.Windows.Documents.Inline[] {
					this.CreateSkillsInline(options),
					this.CreateDCInline(options)
				})).SetStyleReference("WhitePaddedBlockStyle");
		}

		private System.Windows.Documents.Inline CreateSkillsInline(SummaryOptions options) {
			return this.Model.Skills.ToSpan(o => {
				var result = new List<System.Windows.Documents.Inline>();
				// The heading follows the count: one skill gives "Additional Skill: " and two give
				// "Additional Skills: ".
				result.Add(new System.Windows.Documents.Bold(string.Format("Additional Skill{0}: ", o.Count == 1 ? string.Empty : "s").ToRun()));
				result.AddRange(o.Select(s => new System.Windows.Documents.Run(s)).Alternate(() => { return ", ".ToRun(); }));
				return result;
			});
		}

		protected System.Windows.Documents.Inline CreateDCInline(SummaryOptions options) {
			return this.Model.DifficultyClasses.ToSpan(l => {
				var result = new List<System.Windows.Documents.Inline>();
				// Each DC becomes a label followed by its Details text, with line breaks between
				// DCs. The label reads "• DC 15: " for a value of 15, but it is empty for null or
				// for values not above zero, because GetValueOrDefault turns null into 0.
				result.AddRange(l.Select<DifficultyClass, System.Windows.Documents.Inline>(dcn => FormattingHelpers.JoinEntries(new System.Windows.Documents.Inline[] {
					dcn.ToRun<double?>(nameof(DifficultyClass.DC) + "." + nameof(DetailedCalculatedNumber.CalculatedValue), cv => cv.GetValueOrDefault() > 0 ? $"• DC {cv}: " : string.Empty),
					dcn.ToRun(nameof(DifficultyClass.DC) + "." + nameof(DetailedCalculatedNumber.Details))
				})).Alternate(() => new System.Windows.Documents.LineBreak()));
				return result;
			});
		}
	}
	public class PerceptionSkillCheckView : SkillCheckView {
		public PerceptionSkillCheckView() : this(null) { }
		public PerceptionSkillCheckView(SkillCheck model) : base(model) { this.Name = "Perception"; }

		protected override IEnumerable<object> CreateEditableComponents() {
			yield return new ListViewModel("DCs", TransformedListHelpers.GetViewModel<DifficultyClassView>(this.Model.DifficultyClasses, this)) { ItemContainerStyleSelector = new ByKeyStyleSelector("EditListItemStyle") };
		}

		/// <summary>
		/// The body repeats the base version so that the call below binds to this class's private
		/// CreateSkillsInline rather than the base one.
		/// </summary>
		public override IEnumerable<System.Windows.Documents.Block> CreateSummary(SummaryOptions options) {
			yield return new System.Windows.Documents.Paragraph(
				FormattingHelpers.JoinEntries(() => { return new System.Windows.Documents.LineBreak(); },
				new System.Windows.Documents.Inline[] {
					this.CreateSkillsInline(options),
					this.CreateDCInline(options)
				})).SetStyleReference("WhitePaddedBlockStyle");
		}

		private System.Windows.Documents.Inline CreateSkillsInline(SummaryOptions options) {
			return new System.Windows.Documents.Bold(new System.Windows.Documents.Run("Perception"));
		}
	}
	public class DifficultyClassView : EditableViewModel<DifficultyClass> {
		public DifficultyClassView() : this(null) { }
		public DifficultyClassView(DifficultyClass model) : base(model) { this.Name = "DC"; }

		protected override void AttachToModel() {
			base.AttachToModel();
			// The key holds this view as its first value. The static handler reads it back and
			// raises a change notice for EditableComponents, so bound views pick up the new
			// editors.
			this.Model.DC.AddPropertyChangedListener(new EventKey(true, this, this.Model.DC), nameof(DetailedCalculatedNumber.Adjustment), DC_AdjustmentIDChanged);
		}
		protected override void DetachFromModel(DifficultyClass oldValue) {
			base.DetachFromModel(oldValue);
			this.Model.DC.RemovePropertyChangedListener(new EventKey(true, this, this.Model.DC), nameof(DetailedCalculatedNumber.Adjustment));
		}
		private static void DC_AdjustmentIDChanged(object sender, EventKey key, System.ComponentModel.PropertyChangedEventArgs e) { key.GetValue<DifficultyClassView>(0).OnPropertyChanged(nameof(EditableComponents)); }

		protected override IEnumerable<object> CreateEditableComponents() {
			// An AdjustmentID of exactly "No Check" makes the DC read-only. Any other value, null
			// included, allows editing.
			var allowEdit = this.Model.DC.AdjustmentID != "No Check";
			var dcView = new DetailedCalculatedNumberView(this.Model.DC);
			dcView.AllowEditing = allowEdit;
			dcView.AllowEditName = false;
			return dcView.EditableComponents;
		}

		protected override DifficultyClass CreateNewModel() { return new DifficultyClass(); }
	}
}
