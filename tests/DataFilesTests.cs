/*
 * Loads the shipped core and monster lists along the same loader path the program uses, then
 * checks their contents and a few known values.
 */
using System;
using System.Linq;
using AdventureTools.Core;
using AdventureTools.Monsters;
using AlviVik.XAMLUtilities;
using ApplicationUpdate.Client;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The shipped lists in App/Data, read as official data the way the program reads them. The
	/// definitions and the damage table hold calculated numbers, whose classes need
	/// PresentationFramework and so cannot load under Mono.
	/// </summary>
	public class DataFilesTests
	{
		static CoreData LoadCore()
		{
			SerializationTests.UseAppData();
			// The loader wraps OriginalStreamSource rather than the current StreamSource, so each
			// test can call this without stacking one loader on another. The roots are ensured
			// only after the loader is in place.
			ModelRoot.GlobalConfig.StreamSource = new EncryptedFileStreamLoader(Guid.Empty, ModelRoot.GlobalConfig.OriginalStreamSource);
			ModelRoots<CoreData>.EnsureInstance();
			ModelRoots<MonsterData>.EnsureInstance();
			return ModelRoots<CoreData>.Instance;
		}

		[Fact]
		public void ReferenceListsLoadFromTheShippedFiles()
		{
			CoreData core = LoadCore();
			MonsterData monsters = ModelRoots<MonsterData>.Instance;

			Assert.All(new IObservableList[] { core.Keywords, core.Speeds, core.Languages, core.CreatureSizes, core.Items, core.Alignments,
				core.GroupRoles, core.PrimaryRoles, monsters.GetData<MonsterType>(), monsters.GetData<MonsterOrigin>(), monsters.GetData<Sense>() },
				list => Assert.NotEmpty(list));
			// The shipped data holds no source books, unlike every other list checked above.
			Assert.Empty(core.SourceBooks);
			Assert.NotNull(core.Speeds.FindByName("Land"));
			Assert.Equal("Medium", core.CreatureSizes.First(s => s.ID == "3").Name);
			Assert.NotNull(core.PrimaryRoles.FindByID("99"));
			// One list holds both kinds of keyword, so the name Fire appears twice: first as a
			// power keyword, last as a monster keyword.
			Assert.IsType<PowerKeyword>(core.Keywords.First(k => k.Name == "Fire"));
			Assert.IsType<MonsterKeyword>(core.Keywords.Last(k => k.Name == "Fire"));
			Assert.Equal(10, monsters.GetData<Sense>().FindByName("Blindsight").DefaultRange);
		}

		[Fact]
		public void GroupRolesAndExperienceRowsComeBackWithTheirValues()
		{
			CoreData core = LoadCore();

			Assert.Equal(new[] { "Standard", "Minion", "Elite", "Solo" },
				new[] { GroupRole.Standard, GroupRole.Minion, GroupRole.Elite, GroupRole.Solo }.Select(id => core.GroupRoles.FindByID(id).Name));
			var elite = core.GroupRoles.FindByID(GroupRole.Elite);
			// The elite role has a hit point multiplier of 2, two saving throws and one action
			// point.
			Assert.Equal(new[] { 2, 2, 1 }, new[] { elite.HitPointMultiplier, elite.SavingThrows, elite.ActionPoints });

			ExperienceTable xp = core.ExperienceTable;
			Assert.Equal(100, xp.LookupValue(1, GroupRole.Standard));
			Assert.Equal(44, xp.LookupValue(4, GroupRole.Minion));
			Assert.Equal(95000, xp.LookupValue(40, GroupRole.Solo));
			// The highest level whose Standard value does not exceed 450 is level 9.
			Assert.Equal(9, xp.FindLevel(450, GroupRole.Standard));
		}
	}
}
