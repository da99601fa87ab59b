using System;
using AdventureTools.Core;
using AdventureTools.Core.ViewModel;
using AdventureTools.Monsters;
using AdventureTools.Monsters.ViewModel;
using AlviVik.XAMLUtilities;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
	public class ViewModelTests
	{
		readonly ITestOutputHelper o;
		public ViewModelTests(ITestOutputHelper o) { this.o = o; }

		void Try(string n, Action a) { try { a(); o.WriteLine(n + " ok"); } catch (Exception e) { o.WriteLine(n + " FAIL " + e.GetType().Name + " " + e.Message + " " + e.StackTrace); } }

		[Fact]
		public void Probe()
		{
			Try("bonus", () => { o.WriteLine(new AddNumberBonus { Name = "Elite", Value = 2 }.DisplayName + new AddNumberBonus { Value = 0 }.DisplayValue+ new AddNumberBonus { Value = -1 }.DisplayValue); });
			Try("vmb", () => { var v = new ViewModelBase<MonsterPower>(new MonsterPower { Action = "Minor" }); o.WriteLine(((MonsterPower)v.Model).Action); });
			Try("part", () => { var p = new PartialMatchStringFilterPart { FilterPropertyName = "Action", Text = "min" }; o.WriteLine("" + p.FilterObject(new ViewModelBase<MonsterPower>(new MonsterPower { Action = "Minor" }))); });
			Try("appstate", () => { var a = new ApplicationState(); bool? s = null; o.WriteLine("" + a.ConfirmClose(ref s)); });
		}
	}
}
