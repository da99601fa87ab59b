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
	/// The shipped lists in App/Data, read as official data the way the program reads them.
	/// </summary>
	public class DataFilesTests
	{
		static CoreData LoadCore()
		{
			SerializationTests.UseAppData();
			ModelRoot.GlobalConfig.StreamSource = new EncryptedFileStreamLoader(Guid.Empty, ModelRoot.GlobalConfig.OriginalStreamSource);
			ModelRoots<CoreData>.EnsureInstance();
			ModelRoots<MonsterData>.EnsureInstance();
			return ModelRoots<CoreData>.Instance;
		}

		[Fact]
		public void EveryListLoadsFromTheShippedFiles()
		{
			CoreData core = LoadCore();
			MonsterData monsters = ModelRoots<MonsterData>.Instance;

			Assert.All(new IObservableList[] { core.Keywords, core.Speeds, core.Languages, core.CreatureSizes, core.Items, core.Alignments,
				core.GroupRoles, core.PrimaryRoles, core.CalculatedNumberDefinitions, core.GetData<ExperienceTable>(), core.GetData<DamageTable>(),
				monsters.GetData<MonsterType>(), monsters.GetData<MonsterOrigin>(), monsters.GetData<Sense>() }, list => Assert.NotEmpty(list));
			Assert.Empty(core.SourceBooks);
			Assert.NotNull(core.Speeds.FindByName("Land"));
			Assert.Equal("Medium", core.CreatureSizes.First(s => s.ID == "3").Name);
			Assert.Equal(10, monsters.GetData<Sense>().FindByName("Blindsight").DefaultRange);
			Assert.IsType<PowerKeyword>(core.Keywords.FindByName("Fire"));
		}

		[Fact]
		public void EveryDefinitionTheCodeLooksUpHasItsClass()
		{
			var defs = LoadCore().CalculatedNumberDefinitions;
			var expected = new[]
			{
				Tuple.Create("AB1 AB2 AB3 AB4 AB5 AB6", typeof(MonsterAbilityScoreDefinition)),
				Tuple.Create("DE5 DE1 DE2 DE3", typeof(MonsterDefenseDefinition)),
				Tuple.Create("ADE5 ADE1 ADE2 ADE3", typeof(MonsterAttackBonusDefinition)),
				Tuple.Create("DefaultADE5", typeof(AttackBonusDefinition)),
				Tuple.Create("DefaultAttackBonus", typeof(MonsterPowerAttackBonusDefinition)),
				Tuple.Create("SK1 SK17", typeof(SkillDefinition)),
				Tuple.Create("HitPoints", typeof(MonsterHitPointsDefinition)),
				Tuple.Create("Initiative", typeof(MonsterInitiativeDefinition)),
				Tuple.Create("ActionPoints", typeof(MonsterActionPointsDefinition)),
				Tuple.Create("Bloodied", typeof(MonsterBloodiedDefinition)),
				Tuple.Create("SavingThrow", typeof(MonsterSavingThrowDefinition)),
				Tuple.Create("Resistance", typeof(MonsterResistanceDefinition)),
				Tuple.Create("Speed", typeof(MonsterSpeedDefinition)),
				Tuple.Create("AverageDamage", typeof(AverageDamageDefinition)),
				Tuple.Create("DamageConstant", typeof(DamageConstantDefinition)),
				Tuple.Create("DC", typeof(DifficultyClassDefinition)),
			};
			foreach (var e in expected)
				foreach (string id in e.Item1.Split(' '))
					Assert.IsType(e.Item2, defs.FindByID(id));

			Assert.IsType<MonsterExperienceDefinition>(defs.FindByName("Experience"));
			var perception = (SkillDefinition)defs.FindByID("SK17");
			Assert.Equal("Perception", perception.Name);
			Assert.Equal("AB5", perception.AbilityID);
			Assert.Equal(new[] { "AB1", "AB2" }, ((MonsterDefenseDefinition)defs.FindByID("DE1")).RelevantAbilities);
			Assert.Equal("AC", ((AttackBonusDefinition)defs.FindByID("ADE5")).DefenseName);
			Assert.False(defs.FindByID("DamageConstant").RoundToNearest);
			Assert.Equal(-5, ((DifficultyClassDefinition)defs.FindByID("DC")).AvailableAdjustments.FindByID("Easy").Value);
		}

		[Fact]
		public void RolesAndTablesComeBackWithTheirValues()
		{
			CoreData core = LoadCore();

			var noRole = Assert.IsType<MonsterRole>(core.PrimaryRoles.FindByID("99"));
			Assert.Equal(5, noRole.AttackBonuses["ADE5"]);
			Assert.Equal(14, noRole.DefenseBonuses["DE5"]);
			var brute = (MonsterRole)core.PrimaryRoles.FindByName("Brute");
			Assert.Equal(10, brute.HitPointsPerLevel);
			Assert.Equal("AB1", brute.PrimaryAbilityScore);
			var elite = core.GroupRoles.FindByID(GroupRole.Elite);
			Assert.Equal(new[] { 2, 2, 1 }, new[] { elite.HitPointMultiplier, elite.SavingThrows, elite.ActionPoints });

			Assert.Equal(100, core.ExperienceTable.LookupValue(1, GroupRole.Standard));
			Assert.Equal(44, core.ExperienceTable.LookupValue(4, GroupRole.Minion));
			Assert.Equal(95000, core.ExperienceTable.LookupValue(30, GroupRole.Solo));
			Assert.Equal(8, core.DamageTable.LookupValue(1, "Medium", "Normal").DiceSides);
			Assert.Equal(4, core.DamageTable.LookupValue(1, "Medium", "Minion").AverageDamage.CalculatedValue);
		}
	}
}
