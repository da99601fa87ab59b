using System.Collections.Generic;
using AlviVik.XAMLUtilities;
using Xunit;

namespace Tests
{
	public class FrameworkSerializationFixTests
	{
		public class NamedThing
		{
			public string Name { get; set; }
		}

		[Fact]
		public void PropertyComparerWorksWithoutElementTypeAndBeforeAnyComparison()
		{
			// No ElementType: the property is found on the compared items.
			var comparer = new PropertyComparer { PropertyName = "Name" };
			Assert.True(comparer.Compare(new NamedThing { Name = "a" }, new NamedThing { Name = "b" }) < 0);

			// Used as equality comparer before any comparison, and with a null value.
			IEqualityComparer<NamedThing> equality = new PropertyComparer<NamedThing> { PropertyName = "Name" };
			Assert.Equal("a".GetHashCode(), equality.GetHashCode(new NamedThing { Name = "a" }));
			Assert.Equal(0, equality.GetHashCode(new NamedThing()));
		}
	}
}
