/*
 * Trait view that treats a trait as an aura when its range's calculated value is positive. It
 * listens to that value so that Type is raised again, edits name, aura size and details, and
 * summarizes the capitalized details with an Aura header. It can be inserted into lists not owned
 * by a monster or into a list named Traits, but Insert itself returns false.
 */
using AlviVik.XAMLUtilities;
using AdventureTools.Core;
using AdventureTools.Core.ViewModel;
using System.Collections.Generic;
using System.Windows.Documents;
using System.ComponentModel;
using System;
using AdventureTools.Monsters;

namespace AdventureTools.Monsters.ViewModel
{
	public class MonsterTraitView : MonsterComponentView<MonsterTrait>, IDragViewModel
	{
		public MonsterTraitView()
			: this(null)
		{
			GroupHeader = "Traits";
		}

		public MonsterTraitView(MonsterTrait model)
			: base(model)
		{
			GroupHeader = "Traits";
		}

		protected override void AttachToModel()
		{
			base.AttachToModel();
			// DetachFromModel builds the same key from the old model's Range to remove this
			// listener.
			WeakEventHelpers.AddPropertyChangedListener(Model.Range, new EventKey(true, new object[] { this, Model.Range }), nameof(DetailedCalculatedNumber.CalculatedValue), HandleRangeChange);
		}

		protected override void DetachFromModel(MonsterTrait oldValue)
		{
			base.DetachFromModel(oldValue);
			WeakEventHelpers.RemovePropertyChangedListener(oldValue.Range, new EventKey(true, new object[] { this, oldValue.Range }), nameof(DetailedCalculatedNumber.CalculatedValue));
		}

		public override string Type
		{
			get
			{
				// A null value fails the comparison, so null and 0 both give None; a value of 2
				// gives Aura.
				if (Model.Range.CalculatedValue > 0 && Model.Range.CalculatedValue != null)
					return "Aura";
				else
					return "None";
			}
		}

		protected override IEnumerable<object> CreateEditableComponents()
		{
			yield return new SimpleEditableView("Name", new TextEditField(Model, "Name"));

			var rangeView = new DetailedCalculatedNumberView("Aura Size", Model.Range)
			{
				DetailsLabel = "Aura Details",
				AllowEditName = false,
			};
			// Keeps the aura size from going below zero.
			rangeView.CalculatedValueField.MinimumValue = 0;
			yield return rangeView;

			yield return new SimpleEditableView("Details", new TextEditField(Model, "Details"));
		}

		private void HandleRangeChange(object sender, EventKey key, PropertyChangedEventArgs args)
		{
			// The attack icon binding in the base class watches Type, which depends on Range.
			OnPropertyChanged("Type");
		}

		protected override IEnumerable<Block> CreateSummaryBody(SummaryOptions options)
		{
			// Details are bound and shown capitalized.
			yield return new Paragraph(StringHelpers.ToRun(this, "Model.Details", s => ((string)s).Capitalize()));
		}

		protected override Inline CreatePostSeparatorInline()
		{
			// Same test as Type; for a value of 2 this gives an Aura header followed by the value
			// and the range details, separated by spaces.
			if (Model.Range.CalculatedValue > 0 && Model.Range.CalculatedValue != null)
				return FormattingHelpers.Header("Aura", FormattingHelpers.JoinEntries(() => new Run(" "), StringHelpers.ToRun(this, "Model.Range.CalculatedValue"), StringHelpers.ToRun(this, "Model.Range.Details")));

			return null;
		}

		protected override IEnumerable<string> PostSeparatorProperties
		{
			get
			{
				// Only changes to the calculated value rebuild the separator span.
				yield return "Model.Range.CalculatedValue";
			}
		}

		bool IDragViewModel.Insert(ListViewModel targetList, int index)
		{
			// Declines every insert.
			return false;
		}

		bool IDragViewModel.CanInsert(ListViewModel targetList)
		{
			var ownerMonster = OwnershipHelpers.GetOwner<MonsterView>(targetList);
			// Lists that no MonsterView owns always accept the trait; within a monster, only the
			// list named Traits does.
			return ownerMonster == null || targetList.Name == "Traits";
		}
	}
}
