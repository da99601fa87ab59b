/*
 * Checks the filter parts used on lists and the number edit field. Each part filters view models
 * that wrap models. A cleared part lets everything through, and a set part narrows by text, by
 * choice or by an inclusive range.
 */
using System.Collections.Generic;
using AdventureTools.Core;
using AdventureTools.Core.ViewModel;
using AlviVik.XAMLUtilities;
using Xunit;

namespace Tests
{
	public class FiltersTests
	{
		/// <summary>
		/// Filter parts are given view models, so each test model is wrapped in a DefaultView.
		/// </summary>
		static DefaultView View(object model)
		{
			return new DefaultView(model);
		}

		static DefaultView Item(string name) => View(new Item { Name = name });

		/// <summary>
		/// Builds a pair whose Second is the flag that the choice part reads.
		/// </summary>
		static DefaultView Leader(bool leader) => View("Chief".CreatePair(leader));

		static DefaultView Quantity(int quantity) => View(new ItemAndQuantity { Quantity = quantity });

		[Fact]
		public void NamePartMatchesPartOfTheNameInAnyCase()
		{
			var part = new PartialMatchStringFilterPart { FilterPropertyName = "Name", ObjectType = typeof(Item) };
			part.Clear();
			Assert.True(part.FilterObject(Item("Longsword")));
			part.Text = "SWORD";
			Assert.True(part.FilterObject(Item("Longsword")));
			Assert.False(part.FilterObject(Item("Longbow")));
			// A set part rejects objects of another type than the one it filters.
			Assert.False(part.FilterObject(View(new DefaultView { Name = "Sword" })));
		}

		[Fact]
		public void ChoicePartFirstChoiceMeansNoFilter()
		{
			// After Clear every object passes. Choices 1 and 2 keep only the objects whose Second
			// equals true or false.
			var part = new ChoiceFilterPart<bool, bool>
			{
				FilterPropertyName = "Second",
				Choices = { "".CreatePair(false), "Yes".CreatePair(true), "No".CreatePair(false) },
			};
			part.Clear();
			Assert.True(part.FilterObject(Leader(true)));
			Assert.True(part.FilterObject(Leader(false)));
			part.SelectedIndex = 1;
			Assert.True(part.FilterObject(Leader(true)));
			Assert.False(part.FilterObject(Leader(false)));
			part.SelectedIndex = 2;
			Assert.False(part.FilterObject(Leader(true)));
			Assert.True(part.FilterObject(Leader(false)));
		}

		[Fact]
		public void RangePartIsInclusiveAndOpenWhenCleared()
		{
			// The range limits are 1 and 99, yet a cleared part passes 0, so clearing leaves the
			// range open rather than setting it to the limits.
			var part = new RangeFilterPart { MinimumRangeValue = 1, MaximumRangeValue = 99, FilterPropertyName = "Quantity" };
			part.Clear();
			Assert.True(part.FilterObject(Quantity(0)));
			part.Minimum = 5;
			part.Maximum = 10;
			Assert.False(part.FilterObject(Quantity(4)));
			Assert.True(part.FilterObject(Quantity(5)));
			Assert.True(part.FilterObject(Quantity(10)));
			Assert.False(part.FilterObject(Quantity(11)));
			var changes = new List<string>();
			// Records only the changes the part counts as filter changes; clearing reports Minimum
			// and then Maximum.
			part.PropertyChanged += (s, e) => { if (part.FilterPropertyChangedEventArgs(e)) changes.Add(e.PropertyName); };
			part.Clear();
			Assert.Equal(new[] { "Minimum", "Maximum" }, changes);
		}

		[Fact]
		public void NumberEditFieldKeepsEnteredValuesWithinLimits()
		{
			var entry = new ItemAndQuantity { Quantity = 3 };
			// Values of any type are converted and clamped to 1..30: 0 becomes 1, the string "12"
			// becomes 12 and 31.0 becomes 30.
			var field = new NumberEditField<int>(entry, "Quantity") { MinimumValue = 1, MaximumValue = 30 };
			field.Value = 0;
			Assert.Equal(1, entry.Quantity);
			field.Value = "12";
			Assert.Equal(12, entry.Quantity);
			field.Value = 31.0;
			Assert.Equal(30, entry.Quantity);
		}
	}
}
