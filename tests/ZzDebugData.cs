using System;
using System.IO;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;
using Xunit;
using Xunit.Abstractions;
namespace Tests
{
	public class ZzDebugData
	{
		ITestOutputHelper o; public ZzDebugData(ITestOutputHelper o) { this.o = o; }
		[Fact]
		public void Dbg()
		{
			try { o.WriteLine("core " + new CoreData().GetKnownTypes().Count); } catch (Exception e) { o.WriteLine("core " + e.GetType()); }
			try { o.WriteLine("mon " + new AdventureTools.Monsters.MonsterData().GetKnownTypes().Count); } catch (Exception e) { o.WriteLine("mon " + e.GetType()); }
			foreach (var n in new[] { "AdventureTools.Monsters.MonsterRole", "AdventureTools.Monsters.MonsterHitPointsDefinition", "AdventureTools.Monsters.SenseReference", "AdventureTools.Monsters.Monster", "AdventureTools.Monsters.MonsterPower", "AdventureTools.Monsters.MonsterSavingThrow", "AdventureTools.Monsters.MonsterPowerAttackNumber" })
			{
				try { var t = typeof(AdventureTools.Monsters.MonsterData).Assembly.GetType(n); o.WriteLine(n + " " + (t == null ? "null" : t.BaseType.Name)); } catch (Exception e) { o.WriteLine(n + " " + e.GetType()); }
			}
			foreach (var n in new[] { "AdventureTools.Core.DamageConstantDefinition", "AdventureTools.Core.CalculatedNumber", "AdventureTools.Core.AttackNumber", "AdventureTools.Core.CreatureSpeed", "AdventureTools.Core.DamageValue" })
			{
				try { var t = typeof(CoreData).Assembly.GetType(n); o.WriteLine(n + " " + (t == null ? "null" : t.BaseType.Name)); } catch (Exception e) { o.WriteLine(n + " " + e.GetType()); }
			}
			try { o.WriteLine(new CalculatedNumber().ToString()); } catch (Exception e) { o.WriteLine("cn " + e.GetType() + e.Message); }
		}
	}
}
