using AlviVik.XAMLUtilities;
using Xunit;

namespace Tests
{
	public class XPathFunctionTests
	{
		[Fact]
		public void ToLowerPassesNullThrough()
		{
			var functions = new StandardXPathFunctions();
			Assert.Null(functions.ToLower(null));
			Assert.Equal("abc", functions.ToLower("AbC"));
		}
	}
}
