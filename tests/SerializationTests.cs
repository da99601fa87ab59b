/*
 * Tests that game data survives being written to XML and read back, and that saved lists and
 * references to shared data resolve correctly. RoundTrip writes one object to an in-memory XML
 * string and reads it back with its static type. The store-backed tests write into fresh temp
 * folders so that runs do not see each other's files. UseAppData sets a global data root that is
 * also used by other test classes.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;
using Xunit;

// The program's static caches (model roots, type data) are not made for threads; tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public class SerializationTests
	{
		/// <summary>
		/// Points the official store at App/Data in the source tree.
		/// </summary>
		internal static void UseAppData()
		{
			string dir = System.AppDomain.CurrentDomain.BaseDirectory;
			// Walks up from the test binary's folder until a parent holds App/Data; if none does,
			// dir ends as null and Path.Combine throws ArgumentNullException.
			while (dir != null && !Directory.Exists(Path.Combine(dir, "App", "Data")))
				dir = Path.GetDirectoryName(dir);
			ModelRoot.GlobalConfig.DataRoot = Path.Combine(dir, "App", "Data");
		}

		static string TempFolder()
		{
			// The "N" format gives 32 hex digits with no hyphens, so each call makes a new empty
			// folder.
			string path = Path.Combine(Path.GetTempPath(), "sertest-" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
		}

		[Fact]
		public void ExperienceTableRoundTripsThroughXml()
		{
			var table = new ExperienceTable();
			table.StoreValue(1, "GR1", 100);
			table.StoreValue(3, "GR3", 300);

			var read = RoundTrip(table);

			Assert.Equal(3, read.HighestLevel);
			Assert.Equal(300, read.LookupValue(3, "GR3"));
			// Only GR1 was stored at level 1, yet the read table is expected to give 100 for GR3
			// there.
			Assert.Equal(100, read.LookupValue(1, "GR3"));
		}

		[Fact]
		public void UserListIsSavedAndLoadedWithItemTypes()
		{
			// Base and custom roots are separate folders; the saved file is expected under the
			// custom root.
			var source = new DataStoreFileStreamSource { BaseFilePath = TempFolder(), Extension = ".data", CustomDataRoot = TempFolder() };
			var loader = new SimpleListLoader { StreamSource = source };
			var items = new Keyword[] { new Keyword { ID = "K1", Name = "Fire" }, new MonsterKeyword { ID = "K2", Name = "Undead" } };

			DataSerializer.Serialize(null, loader, "Keyword", false, items);
			Keyword[] read = loader.DeserializeList<Keyword>(null, loader, "Keyword", false, SerializationMode.HandleHeader);

			Assert.True(File.Exists(Path.Combine(source.CustomDataRoot, "Keyword.data")));
			Assert.Equal(new[] { "Fire", "Undead" }, read.Select(k => k.Name));
			// The second item must come back as the derived MonsterKeyword, so the item type is
			// written with each entry.
			Assert.IsType<MonsterKeyword>(read[1]);
			// A list name with no saved file reads as null, not as an empty array.
			Assert.Null(loader.DeserializeList<Keyword>(null, loader, "Missing", false, SerializationMode.HandleHeader));
		}

		static T RoundTrip<T>(T data)
		{
			var text = new StringBuilder();
			// The writer must be disposed before ToString so that all buffered XML is flushed into
			// the builder.
			using (XmlWriter writer = XmlWriter.Create(text))
				DataSerializer.SerializeObject(writer, data, "Data", typeof(T));
			var doc = new System.Xml.XPath.XPathDocument(new StringReader(text.ToString())).CreateNavigator();
			return (T)DataSerializer.DeserializeObject(DataSerializer.OpenForDeserialization(doc), null, "Data", typeof(T));
		}

		[Fact]
		public void ReferenceResolvesByIdThroughModelRootList()
		{
			UseAppData();
			var size = new ObjectReference<CreatureSize> { ReferencedID = "3" };

			Assert.Same(ModelRoots<CoreData>.Instance.GetData<CreatureSize>().First(s => s.ID == "3"), size.ReferencedObject);
			// After a round trip the reference resolves to the same shared list instance, not to a
			// copy.
			Assert.Same(size.ReferencedObject, RoundTrip(size).ReferencedObject);
			Assert.Null(new ObjectReference<CreatureSize> { ReferencedID = "no such id" }.ReferencedObject);
			var custom = RoundTrip(new ObjectReference<CreatureSize>(new CreatureSize { Name = "Colossal" }));
			Assert.Equal("Colossal", custom.ReferencedObject.Name);
			// A reference built around an object with no ID keeps the object itself, and its
			// ReferencedID stays null.
			Assert.Null(custom.ReferencedID);
		}
	}
}
