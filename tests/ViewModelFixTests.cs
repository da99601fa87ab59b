using AdventureTools.Monsters;
using Xunit;

namespace Tests
{
	public class ViewModelFixTests
	{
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
