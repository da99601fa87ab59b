using AdventureTools.Core;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The core and monster view models derive from types whose signatures use PresentationCore or
	/// PresentationFramework (EditableViewModel.Header, Filter.BottomFieldVisibility, Monster's
	/// colour pairs), so under Mono only the model-side rules they share can run.
	/// </summary>
	public class ViewModelTests
	{
		[Fact]
		public void AdjustmentChoicesShowSignedBonus()
		{
			// The editors list adjustments by DisplayName, formatted with NumberFormat.BonusFormat.
			Assert.Equal("Elite (+2)", new AddNumberBonus { Name = "Elite", Value = 2 }.DisplayName);
			Assert.Equal("+0", new AddNumberBonus { Value = 0 }.DisplayValue);
			Assert.Equal("-1", new AddNumberBonus { Value = -1 }.DisplayValue);
		}
	}
}
