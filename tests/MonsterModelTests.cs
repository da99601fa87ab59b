using System.Linq;
using AdventureTools.Core;
using AdventureTools.Monsters;
using AlviVik.XAMLUtilities;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Monster model parts that load under Mono. Monster itself (Pair&lt;Color,…&gt; fields) and every
	/// calculated number (CalculatedNumberDefinition.GetFormulaBlock returns WPF Blocks) need
	/// PresentationCore/PresentationFramework, so the stat-block calculations cannot run here.
	/// </summary>
	public class MonsterModelTests
	{
		static MonsterModelTests()
		{
			SerializationTests.UseAppData();
			ModelRoots<CoreData>.EnsureInstance();
			ModelRoots<MonsterData>.EnsureInstance();
		}

		[Fact]
		public void ShippedRolesLoadAsMonsterRolesIntoThePrimaryRoleList()
		{
			var roles = ModelRoots<CoreData>.Instance.PrimaryRoles;
			Assert.All(roles, r => Assert.IsType<MonsterRole>(r));
			var soldier = (MonsterRole)roles.FindByID("6");
			Assert.Equal("AB1", soldier.PrimaryAbilityScore);
			Assert.Equal(16, soldier.DefenseBonuses["DE5"]);
			Assert.Equal(7, soldier.AttackBonuses["ADE5"]);
			Assert.Equal(8, soldier.HitPointsPerLevel);
			// Every role (also the default "99") carries all four defenses and attack bonuses,
			// which the defense and attack-bonus definitions index without a check.
			var ids = new[] { "DE5", "DE1", "DE2", "DE3" };
			Assert.All(roles.Cast<MonsterRole>(), r => Assert.All(ids, id => Assert.True(r.DefenseBonuses.ContainsKey(id) && r.AttackBonuses.ContainsKey("A" + id))));
		}

		[Fact]
		public void ClonedPowerIsAnIndependentCopyOwningItsKeywords()
		{
			var power = new MonsterPower { Name = "Claw", Action = "Standard", Usage = "Recharge", UsageDetails = "5 6", IsBasic = true };
			power.Keywords.Add(new ObjectReference<PowerKeyword, Keyword>() { ReferencedID = "x" });
			var copy = (MonsterPower)ListHelpers.Clone(power);
			Assert.NotSame(power, copy);
			Assert.Equal(new object[] { "Claw", "Standard", "Recharge", "5 6", true }, new object[] { copy.Name, copy.Action, copy.Usage, copy.UsageDetails, copy.IsBasic });
			Assert.Single(copy.Keywords);
			Assert.NotSame(power.Keywords[0], copy.Keywords[0]);
			Assert.Equal("x", copy.Keywords[0].ReferencedID);
			Assert.Same(copy, copy.Keywords[0].Owner);
		}

		[Fact]
		public void ClearingTheSenseKeepsTheRange()
		{
			var reference = new SenseReference(new Sense { DefaultRange = 60 });
			Assert.Equal(60, reference.Range);
			reference.ReferencedObject = null;
			Assert.Equal(60, reference.Range);
		}
	}
}
