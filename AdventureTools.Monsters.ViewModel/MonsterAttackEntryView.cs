/*
 * View models that turn a monster attack entry into WPF edit components and a flow-document
 * summary. The generic class yields the edit fields and an "Advanced" group whose lists hold child
 * views of these same types, with this view passed as their owner. It also yields the summary: an
 * italic header paragraph, then summary blocks for the nested lists and a Special entry. The
 * subclasses change only the header label, and the sustain view also puts an Action choice before
 * the inherited fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AdventureTools.Core.ViewModel;
using AdventureTools.Monsters;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters.ViewModel
{
	public class MonsterAttackEntryView<TEntryType>
		: EditableViewModel<TEntryType>, ICreateSummary, IMonsterAttackEntryView
		where TEntryType : MonsterAttackEntry
	{
		#region Constructors

		public MonsterAttackEntryView()
		{
		}

		public MonsterAttackEntryView(TEntryType model)
			: base(model)
		{
		}

		#endregion Constructors

		#region Methods

		// To add fields to the edit view:
		// 1. add the property to the 'CreateEditableComponents' method,
		// 2. add the property to the 'CreateSummary' method, and
		// 3. apply the '[AttributeThatOffersFieldView]' attribute to the property in the model class.
		protected override IEnumerable<object> CreateEditableComponents()
		{
			// Name is checked when the sequence is enumerated. Views whose Name is already set
			// skip the name field. That covers the subclass constructors and the aftereffect views
			// given a name through viewSetup.
			if (Name == null)
				yield return new SimpleEditableView("Name", new TextEditField(Model, "Name"));
			yield return new DamageValueView(Model.Damage);
			yield return new SimpleEditableView("Description", new TextEditField(Model, "Description"));
			// Each nested list passes this view as owner, so CountOwners measures nesting depth.
			// At depth 3 or more, no Advanced group is yielded, which stops the edit tree from
			// offering further nested lists.
			if (this.CountOwners<IMonsterAttackEntryView>() <= 2) // there is no reasonable place for these views above 2 levels of deep nesting
			{
				yield return new GroupEditView(Model)
				{
					Name = "Advanced",
					ViewID = "ExpandableGroup",
					ItemFields = new object[]
					{
						new ListViewModel(Model.Aftereffects.GetViewModel<MonsterAttackEntryView>(this, viewSetup: view =>
						{
							// Setting Name here also hides the Name edit field of each
							// aftereffect, through the check on Name.
							view.ViewID = "BorderedEdit";
							view.Name = "Aftereffect";
						}))
						{
							Name = "Aftereffects",
							AllowAddAndRemove = true,
							ItemContainerStyleSelector = new ByKeyStyleSelector("EditListItemStyle"),
						},
						new ListViewModel(Model.FailedSavingThrows.GetViewModel<MonsterFailedSavingThrowView>(this, viewSetup: (MonsterFailedSavingThrowView view) =>
						{
							view.ViewID = "BorderedEdit";
						}))
						{
							Name = "Failed Saving Throws",
							AllowAddAndRemove = true,
							ItemContainerStyleSelector = new ByKeyStyleSelector("EditListItemStyle"),
						},
						new ListViewModel(Model.Sustains.GetViewModel<MonsterSustainEffectView>(this, viewSetup: view =>
						{
							view.ViewID = "BorderedEdit";
						}))
						{
							Name = "Sustain Effects",
							AllowAddAndRemove = true,
							ItemContainerStyleSelector = new ByKeyStyleSelector("EditListItemStyle"),
						},
						new ListViewModel(Model.Attacks.GetViewModel<MonsterAttackView>(this, viewSetup: view =>
						{
							view.ViewID = "BorderedEdit";
						}))
						{
							Name = "Secondary Attacks",
							AllowAddAndRemove = true,
							ItemContainerStyleSelector = new ByKeyStyleSelector("EditListItemStyle"),
						},
						new SimpleEditableView("Special", new TextEditField(Model, "Special")),
					}
				};
			}
		}

		#endregion Methods

		/// <summary>
		/// This descriptor is static in a generic class, so each closed type gets its own copy, all
		/// registered against the non-generic MonsterAttackEntryView. Reads and writes go through
		/// it with the backing field passed by reference.
		/// </summary>
		public static PropertyUpdatePropertyData MainLabelProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttackEntryView), "MainLabel");
		private Inline _MainLabel;
		public Inline MainLabel
		{
			get
			{
				return MainLabelProperty.GetPropertyValue<Inline>(this, ref _MainLabel);
			}
			set
			{
				MainLabelProperty.UpdatePropertyValue<Inline>(this, ref _MainLabel, value);
			}
		}

		public static PropertyUpdatePropertyData PreludeProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttackEntryView), "Prelude");
		/// <summary>
		/// A factory rather than an inline, so that CreateSummary can call it to build fresh
		/// content placed first in the header span.
		/// </summary>
		private Func<Inline> _Prelude;
		public Func<Inline> Prelude
		{
			get
			{
				return PreludeProperty.GetPropertyValue<Func<Inline>>(this, ref _Prelude);
			}
			set
			{
				PreludeProperty.UpdatePropertyValue<Func<Inline>>(this, ref _Prelude, value);
			}
		}

		// To add fields to the edit view:
		// 1. add the property to the 'CreateEditableComponents' method,
		// 2. add the property to the 'CreateSummary' method, and
		// 3. apply the '[AttributeThatOffersFieldView]' attribute to the property in the model class.
		public IEnumerable<Block> CreateSummary(SummaryOptions options)
		{
			Inline mainInline = this.GetMainLabel();
			// When MainLabel is set, this italicizes that stored inline itself rather than a copy.
			mainInline.FontStyle = FontStyles.Italic;
			// ToConcatenatedSpan receives the paths it depends on, the Prelude factory, and a
			// builder. The builder joins the damage expression and description with spaces; before
			// counts what precedes them. For example, with before 0 the description gets position
			// 1 if an expression exists and 0 if not. MarkUpFinalInlines runs last on the
			// resulting inlines.
			yield return new Paragraph(
			  mainInline.Header(
				this.ToConcatenatedSpan(() => new Run(""),
				  new string[] { "Prelude", "Model.Damage.Expression", "Model.Description" },
				  Prelude,
				  new Func<int, Inline>((before) => FormattingHelpers.JoinEntries(() => new Run(" "),
					Model.Damage.Expression.ToRun(),
					Model.Description.CapitalizeIfFirst(before + (Model.Damage.Expression == null ? 0 : 1)).ToRun())),
				  new Action<List<Inline>>(MarkUpFinalInlines))))
				.BindIsVisible(this, "Model.Damage.Expression", "Model.Description", "MainInline", "Prelude");
			// Each nested list is summarized through its own child views. Three blocks share the
			// light green style; the sustain block has none.
			yield return new SummaryListViewModel(Model.FailedSavingThrows.GetViewModel<MonsterFailedSavingThrowView>(this)).GetSummaryBlock(options).SetStyleReference("LightGreenPaddedBlockStyle");
			yield return new SummaryListViewModel(Model.Aftereffects.GetViewModel<MonsterAttackEntryView>(this)).GetSummaryBlock(options).SetStyleReference("LightGreenPaddedBlockStyle");
			yield return new SummaryListViewModel(Model.Attacks.GetViewModel<MonsterAttackView>(this)).GetSummaryBlock(options).SetStyleReference("LightGreenPaddedBlockStyle");
			yield return new SummaryListViewModel(Model.Sustains.GetViewModel<MonsterSustainEffectView>(this)).GetSummaryBlock(options);
			yield return MonsterPowerView.CreateSimpleEntry(this, "Special", "Model.Special");
		}

		protected virtual Inline GetMainLabel()
		{
			// The default label is the model name followed by a colon and a space, built from
			// Model.Name.
			return MainLabel ?? this.ToRun("{0}: ", "Model.Name");
		}

		public void MarkUpFinalInlines(List<Inline> inlines)
		{
			if (inlines.Count != 0)
			{
				// TextRange extracts the plain text of the last inline only, from its content
				// start to its content end.
				string last = new TextRange(inlines[inlines.Count - 1].ContentStart, inlines[inlines.Count - 1].ContentEnd).Text;
				// Adds a period when the text does not already end in one, so "2d6 damage" becomes
				// "2d6 damage.". An empty list or empty final text is left unchanged.
				if (last.Length > 0 && last[last.Length - 1] != '.')
				{
					inlines.Add(new Run("."));
				}
			}
		}
	}

	/// <summary>
	/// A closed type used as the view type argument for the nested lists and as the owner type for
	/// the property descriptors.
	/// </summary>
	public class MonsterAttackEntryView : MonsterAttackEntryView<MonsterAttackEntry>
	{
		#region Constructors

		public MonsterAttackEntryView()
		{
		}

		public MonsterAttackEntryView(MonsterAttackEntry model)
			: base(model)
		{
		}

		#endregion Constructors
	}

	public class MonsterFailedSavingThrowView : MonsterAttackEntryView
	{
		/// <summary>
		/// Ordinal words for the first ten failed saving throws; later entries use a numeric label.
		/// </summary>
		private static string[] numbers = new string[] { "First", "Second", "Third", "Fourth", "Fifth", "Sixth", "Seventh", "Eighth", "Ninth", "Tenth" };
		public MonsterFailedSavingThrowView()
			: this(null)
		{
		}

		public MonsterFailedSavingThrowView(MonsterAttackEntry model)
			: base(model)
		{
			// Setting Name suppresses the Name edit field inherited from the base view.
			this.Name = "Failed Saving Throw";
		}

		protected override Inline GetMainLabel()
		{
			// The position comes from the owning entry's FailedSavingThrows list and is
			// zero-based. Index 0 gives "First Failed Saving Throw: " and index 10 gives "Failed
			// Saving Throw 10: ".
			int index = Model.GetOwner<MonsterAttackEntry>().FailedSavingThrows.IndexOf(Model);
			if (index < numbers.Length)
				return string.Format("{0} Failed Saving Throw: ", numbers[index]).ToRun();
			return string.Format("Failed Saving Throw {0}: ", index).ToRun();
		}
	}

	public class MonsterSustainEffectView : MonsterAttackEntryView<MonsterSustainEffect>
	{
		public MonsterSustainEffectView()
			: this(null)
		{
		}

		public MonsterSustainEffectView(MonsterSustainEffect model)
			: base(model)
		{
			this.Name = "Sustain";
		}

		protected override Inline GetMainLabel()
		{
			// The label is bound to Model.Action, and the action text is capitalized inside it.
			return this.ToRun("Model.Action", (action) => string.Format("Sustain {0}: ", ((string)action).Capitalize()));
		}

		protected override IEnumerable<object> CreateEditableComponents()
		{
			// The Action choice is yielded before the inherited fields, so it appears first in the
			// editor.
			yield return new SimpleEditableView("Action", new ChoiceEditField(Model, "Action")
			{
				Choices = MonsterPowerView.ActionChoices,
			});
			foreach (var field in base.CreateEditableComponents())
				yield return field;
		}
	}
}
