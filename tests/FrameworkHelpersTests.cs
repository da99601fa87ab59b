/*
 * Checks small framework helpers: keeping an indexed list in step with a list of IDs, property
 * updates routed through a separate store, opening XML streams, weak references and the property
 * comparer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;
using Xunit;

namespace Tests
{
	public class FrameworkHelpersTests
	{
		[Fact]
		public void IndexedListUpdateIndexesNewItemsByTheirPopulatedID()
		{
			var list = new IndexedObservableList<AddNumberBonus>();
			// Update creates an item for each missing ID and lets the callback set that ID, which
			// the index then finds.
			list.Update<AddNumberBonus>(new[] { "a", "b" }, (item, id) => item.ID = id);
			Assert.Equal("a", list.FindByID("a").ID);
			// The second update drops a, keeps b and adds c, in the order of the given IDs.
			list.Update<AddNumberBonus>(new[] { "b", "c" }, (item, id) => item.ID = id);
			Assert.Null(list.FindByID("a"));
			Assert.Equal(new[] { "b", "c" }, new[] { list[0].ID, list[1].ID });
			Assert.Same(list[1], list.FindByID("c"));
		}

		class StoredValue : IHasDataSource
		{
			readonly NotifyPropertyChangedBase store;
			/// <summary>
			/// The store is built with this object, so its change events name StoredValue as the
			/// sender, as the test below checks.
			/// </summary>
			public StoredValue() { store = new NotifyPropertyChangedBase(this); }
			public IDataSource PropertyChangedStore => store;
			public event PropertyChangedEventHandler PropertyChanged { add { store.PropertyChanged += value; } remove { store.PropertyChanged -= value; } }
			int number;
			public int Number { get => number; set => this.UpdatePropertyValue<StoredValue, int>(nameof(Number), ref number, value); }
		}

		[Fact]
		public void ValueUpdateGoesThroughTheDataSourceStore()
		{
			var stored = new StoredValue();
			object sender = null;
			stored.PropertyChanged += (s, e) => sender = s;
			stored.Number = 4;
			Assert.Equal(4, stored.Number);
			Assert.Same(stored, sender);
		}

		[Fact]
		public void StreamThatIsNeitherTextNorBinaryXmlReportsTheParseError()
		{
			var stream = new MemoryStream(Encoding.UTF8.GetBytes("neither kind of xml"));
			// Plain text bytes fail as XML with an XmlException rather than with some other
			// exception.
			Assert.ThrowsAny<XmlException>(() => stream.OpenReadXml(true));
		}

		[Fact]
		public void WeakReferenceTargetCanBeCleared()
		{
			// The name is fully qualified because the System namespace also defines
			// WeakReference<T>.
			var reference = new AlviVik.XAMLUtilities.WeakReference<object>(new object());
			reference.Target = null;
			Assert.Null(reference.Target);
		}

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
			// The hash is the hash of the Name value, and a null Name hashes to 0.
			Assert.Equal("a".GetHashCode(), equality.GetHashCode(new NamedThing { Name = "a" }));
			Assert.Equal(0, equality.GetHashCode(new NamedThing()));
		}
	}
}
