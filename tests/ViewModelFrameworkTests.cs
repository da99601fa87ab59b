/*
 * Tests how view-model wrappers follow their models. ListViewModelWrapper passes CurrentState
 * reads and writes through to its current model, and it drops the old model when Model is
 * replaced. TabbedStateView puts its state into a DefaultView page that it creates. Cloning a view
 * copies its model.
 */
using AdventureTools.Core;
using AlviVik.XAMLUtilities;
using Xunit;

namespace Tests
{
	public class ViewModelFrameworkTests
	{
		[Fact]
		public void WrapperFollowsOnlyItsCurrentModel()
		{
			var first = new BaseHaveState();
			var second = new BaseHaveState();
			var wrapper = new ListViewModelWrapper(first);
			first.CurrentState = "a";
			Assert.Equal("a", wrapper.CurrentState);
			wrapper.CurrentState = "b";
			Assert.Equal("b", first.CurrentState);

			second.CurrentState = "c";
			wrapper.Model = second;
			Assert.Equal("c", wrapper.CurrentState);
			first.CurrentState = "d";
			Assert.Equal("c", wrapper.CurrentState);
			second.CurrentState = "e";
			Assert.Equal("e", wrapper.CurrentState);
		}

		[Fact]
		public void TabbedStateViewShowsItsStateInTheModelItCreates()
		{
			var tabs = new TabbedStateView();
			tabs.CurrentState = "info";
			var page = Assert.IsType<DefaultView>(tabs.Model);
			// A second read of Model returns the same page, so the page is made once rather than
			// on each get.
			Assert.Same(page, tabs.Model);
			Assert.Equal("info", page.Model);
		}

		[Fact]
		public void CloneWrapsACopyOfTheModel()
		{
			// The reference loads the Speed list, which stays cached for the tests after this one.
			SerializationTests.UseAppData();
			var view = new ViewModelBase<ObjectReference<Speed>>(new ObjectReference<Speed> { ReferencedID = "Fly" });
			var clone = (ViewModelBase<ObjectReference<Speed>>)view.Clone();
			// The clone holds a distinct model object that still carries the same ReferencedID.
			Assert.NotSame(view.Model, clone.Model);
			Assert.Equal("Fly", clone.Model.ReferencedID);
		}
	}
}
