/*
 * Checks how the experience table maps an amount back to a level, and how a game object clears its
 * source book when it is made unofficial.
 */
using AdventureTools.Core;
using AlviVik.XAMLUtilities;
using Xunit;

namespace Tests
{
	public class CoreNumberTests
	{
		[Fact]
		public void ExperienceTableFindsTheLevelBelowTheHighest()
		{
			var table = new ExperienceTable();
			table.StoreValue(1, GroupRole.Standard, 100);
			table.StoreValue(2, GroupRole.Standard, 200);
			table.StoreValue(3, GroupRole.Standard, 300);

			// FindLevel gives the highest level whose value is at most the amount. 250 gives 2 and
			// 300 gives 3. 50 is below every value and still gives 1.
			Assert.Equal(2, table.FindLevel(250, GroupRole.Standard));
			Assert.Equal(3, table.FindLevel(300, GroupRole.Standard));
			Assert.Equal(1, table.FindLevel(50, GroupRole.Standard));
		}

		class TestGameObject : BaseGameObject<CoreData>
		{
			protected override string CompendiumPageName => "test";
			public override IObjectReference<PrimaryRole> CreateRole() { return null; }
		}

		[Fact]
		public void GameObjectTurnsUnofficialWhetherOrNotItsSourceBookWasRead()
		{
			var unread = new TestGameObject { IsOfficial = true };
			unread.IsOfficial = false;
			Assert.Null(unread.SourceBook);

			// Once the reference has been read and given an ID, it stays in place but loses its
			// ID.
			var read = new TestGameObject { IsOfficial = true };
			read.SourceBook.ReferencedID = "SB1";
			read.IsOfficial = false;
			Assert.Null(read.SourceBook.ReferencedID);
		}
	}
}
