/*
 * Checks property and list plumbing: owned lists that set and clear their items' owner, change
 * notices for dependent properties, change callbacks that get the old value, and list helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;
using Xunit;

namespace Tests
{
	public class PropertyCoreTests
	{
		[Fact]
		public void LazyOwnedListOwnsAndReleasesItems()
		{
			var check = new SkillCheck();
			// The list is created on first read, and the same instance is returned after that.
			var list = check.DifficultyClasses;
			Assert.Same(list, check.DifficultyClasses);
			var dc = new DifficultyClass();
			list.Add(dc);
			Assert.Same(check, ((IOwnedObject)dc).Owner);
			Assert.Same(check, dc.GetOwner<SkillCheck>());
			// GetOwner does not return the object it starts from.
			Assert.Null(check.GetOwner<SkillCheck>());
			Assert.Equal(1, dc.CountOwners<SkillCheck>());
			list.Remove(dc);
			Assert.Null(((IOwnedObject)dc).Owner);
			list.Add(dc);
			// Clear releases owners the same way Remove does.
			list.Clear();
			Assert.Null(((IOwnedObject)dc).Owner);

			list.Add(dc);
			var other = new DifficultyClass();
			// Replacing the list releases the old items and owns the new ones. Items added to the
			// old list afterwards stay unowned.
			check.DifficultyClasses = new ObservableList<DifficultyClass> { other };
			Assert.Null(((IOwnedObject)dc).Owner);
			Assert.Same(check, ((IOwnedObject)other).Owner);
			list.Add(new DifficultyClass());
			Assert.Null(((IOwnedObject)list[1]).Owner);
		}

		[Fact]
		public void DependentPropertiesAreNotifiedOnRealChangesOnly()
		{
			var bonus = new AddNumberBonus();
			var raised = new List<string>();
			bonus.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
			bonus.Value = 2;
			// One change raises Value and the two properties derived from it. Sorting makes the
			// check independent of the order they are raised in.
			Assert.Equal(new[] { "DisplayValue", "FormulaText", "Value" }, raised.OrderBy(n => n, StringComparer.Ordinal));
			raised.Clear();
			bonus.Value = 2;
			Assert.Empty(raised);
		}

		class Tracker : NotifyPropertyChangedBase
		{
			public List<string> Seen = new List<string>();
			string state;
			/// <summary>
			/// PassOldValue makes OnStateChanged receive the previous value; the first change
			/// passes null.
			/// </summary>
			[CallOnChangedMethod(PassOldValue = true)]
			public string State { get => state; set => UpdatePropertyValue(ref state, value); }
			void OnStateChanged(object old) { Seen.Add(old + ">" + state); }
		}

		class HidingTracker : Tracker
		{
			/// <summary>
			/// The name-based update must still reach the base class's string State despite this
			/// hiding member.
			/// </summary>
			public new int State => 0;
		}

		[Fact]
		public void ChangeCallbackGetsOldValueThroughNameBasedUpdate()
		{
			Tracker tracker = new HidingTracker();
			tracker.State = "a";
			tracker.State = "b";
			tracker.State = "b";
			Assert.Equal(new[] { ">a", "a>b" }, tracker.Seen);
		}

		[Fact]
		public void ListHelperRules()
		{
			var slots = new ObservableList<object>();
			slots.PadAndInsert(1, "b");
			Assert.Equal(new object[] { null, "b" }, slots);
			slots.PadAndInsert(0, "a");
			slots.PadAndInsert(1, "c");
			// PadAndInsert sets the slot and pads with nulls first, so it fills or overwrites a
			// slot rather than shifting the items.
			Assert.Equal(new object[] { "a", "c" }, slots);

			var a = new AddNumberBonus { ID = "x", Name = "A", Value = 3 };
			var indexed = new IndexedObservableList<AddNumberBonus> { a };
			indexed.Clear();
			indexed.Add(a);
			Assert.Same(a, indexed.FindByID("x"));
			Assert.Same(a, new[] { null, a }.FindByName("A"));

			var copy = (ObservableList<AddNumberBonus>)ListHelpers.Clone(new ObservableList<AddNumberBonus> { a }, null);
			Assert.NotSame(a, copy[0]);
			Assert.Equal(3, copy[0].Value);
			// Alternate places a separator from the factory between items, with none at either
			// end.
			Assert.Equal(new[] { "a", ",", "b" }, new[] { "a", "b" }.Alternate(() => ","));
		}
	}
}
