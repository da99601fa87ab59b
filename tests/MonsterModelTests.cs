using System;
using System.IO;
using System.Linq;
using AdventureTools.Core;
using AdventureTools.Monsters;
using AlviVik.XAMLUtilities;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
	public class MonsterModelTests
	{
		ITestOutputHelper o;
		public MonsterModelTests(ITestOutputHelper o) { this.o = o; }
		static MonsterModelTests()
		{
			var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (!Directory.Exists(Path.Combine(dir.FullName, "App", "Data")))
				dir = dir.Parent;
			ModelRoot.GlobalConfig.DataRoot = Path.Combine(dir.FullName, "App", "Data");
		}

		[Fact]
		public void Probe1()
		{
			try { var r = ModelRoots<CoreData>.Instance.GroupRoles; o.WriteLine("gr " + r.Count); var k = ModelRoots<CoreData>.Instance.PrimaryRoles; o.WriteLine("pr " + k.Count); } catch (Exception e) { o.WriteLine("gr: " + e); }
			try { ModelRoots<MonsterData>.EnsureInstance(); o.WriteLine("md ok"); } catch (Exception e) { o.WriteLine("md: " + e); }
			try { var t = ModelRoots.GetAllKnownTypes().ToList(); o.WriteLine("kt " + t.Count); } catch (Exception e) { o.WriteLine("kt: " + e); }
			try { var d = ModelRoots<CoreData>.Instance.CalculatedNumberDefinitions; o.WriteLine("defs " + d.Count + " " + string.Join(",", d.Select(x => x.GetType().Name + ":" + x.ID))); } catch (Exception e) { o.WriteLine("defs: " + e); }
			try { var r = ModelRoots<CoreData>.Instance.PrimaryRoles; o.WriteLine("roles " + string.Join(",", r.Select(x => x.GetType().Name + ":" + x.ID + ":" + ((x as MonsterRole)?.DefenseBonuses.Count)))); } catch (Exception e) { o.WriteLine("roles: " + e); }
			try { var p = new MonsterPower { Name = "x" }; p.Attacks.Add(new MonsterAttack()); var n = new MonsterPowerAttackNumber(); p.Attacks[0].AttackBonuses.Add(n); o.WriteLine("power ok " + n.Defense.ReferencedID + " " + (n.Defense.ReferencedObject?.ID) + " " + p.Attacks[0].Hit.Name); } catch (Exception e) { o.WriteLine("power: " + e); }
		}
	}
}
