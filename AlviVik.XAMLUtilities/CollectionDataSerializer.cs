/*
 * Turns lists and arrays, dictionaries and KeyValuePair values into nested XML elements and back,
 * passing every item, key and value through DataSerializer.SerializeObject and DeserializeObject
 * so that each gets the usual type attribute and serializer lookup. The list and dictionary
 * serializers write only child elements into an element that is already open, and on reading they
 * empty and refill the object they are given. PairDataSerializer is a root serializer: it opens
 * and closes its own element and builds a new pair when reading.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Writes the items of a list or array as &lt;Item&gt; elements; reading replaces the items.
	/// </summary>
	public class CollectionDataSerializer : IDataSerializer
	{
		public const string ItemElementName = "Item";

		public CollectionDataSerializer(Type elementType)
		{
			ElementType = elementType;
		}

		public Type ElementType { get; private set; }

		public void Serialize(XmlWriter writer, object data)
		{
			// The items are copied into an array first, and the copy is what gets written.
			foreach (object item in ((IEnumerable)data).Cast<object>().ToArray())
			{
				DataSerializer.SerializeObject(writer, item, ItemElementName, ElementType);
			}
		}

		public void Deserialize(XPathNavigator reader, object data)
		{
			IList list = (IList)data;
			// Clearing first makes the XML replace the contents; an element with no Item children
			// leaves an empty list.
			list.Clear();
			foreach (XPathNavigator item in reader.SelectChildren(ItemElementName, String.Empty))
			{
				// Null items write no element, so they are lost on reading: a list [a, null, b]
				// reads back as [a, b].
				list.Add(DataSerializer.DeserializeObject(item, null, ItemElementName, ElementType));
			}
		}
	}

	/// <summary>
	/// Writes a dictionary as &lt;Item&gt;&lt;Key/&gt;&lt;Value/&gt;&lt;/Item&gt; elements; reading replaces the entries.
	/// </summary>
	public class DictionaryDataSerializer : IDataSerializer
	{
		public DictionaryDataSerializer(Type keyType, Type valueType)
		{
			KeyType = keyType;
			ValueType = valueType;
		}

		public Type KeyType { get; private set; }

		public Type ValueType { get; private set; }

		public void Serialize(XmlWriter writer, object data)
		{
			foreach (DictionaryEntry entry in (IDictionary)data)
			{
				writer.WriteStartElement(CollectionDataSerializer.ItemElementName);
				DataSerializer.SerializeObject(writer, entry.Key, "Key", KeyType);
				// A null value writes no Value element; on reading, SelectSingleNode then gives
				// null and DeserializeObject returns null, so the null comes back.
				DataSerializer.SerializeObject(writer, entry.Value, "Value", ValueType);
				writer.WriteEndElement();
			}
		}

		public void Deserialize(XPathNavigator reader, object data)
		{
			IDictionary dictionary = (IDictionary)data;
			dictionary.Clear();
			foreach (XPathNavigator item in reader.SelectChildren(CollectionDataSerializer.ItemElementName, String.Empty))
			{
				object key = DataSerializer.DeserializeObject(item.SelectSingleNode("Key"), null, "Key", KeyType);
				// Because the indexer is used rather than Add, a duplicate key keeps the value of
				// its last Item.
				dictionary[key] = DataSerializer.DeserializeObject(item.SelectSingleNode("Value"), null, "Value", ValueType);
			}
		}
	}

	/// <summary>
	/// Root serializer for KeyValuePair, which can only be built through its constructor.
	/// </summary>
	public class PairDataSerializer : IRootDataSerializer
	{
		public void Serialize(XmlWriter writer, object data, string name, Type expectedType, System.Collections.Generic.IEnumerable<IDataSerializer> innerSerializers)
		{
			// WriteXmlType returns false and writes nothing for null, so the closing
			// WriteEndElement only follows an element this method opened.
			if (DataSerializer.WriteXmlType(writer, data, name, expectedType))
			{
				Type[] arguments = data.GetType().GetGenericArguments();
				DataSerializer.SerializeObject(writer, data.GetType().GetProperty("Key").GetValue(data, null), "Key", arguments[0]);
				DataSerializer.SerializeObject(writer, data.GetType().GetProperty("Value").GetValue(data, null), "Value", arguments[1]);
				writer.WriteEndElement();
			}
		}

		public object Deserialize(XPathNavigator reader, object existingObject, string name, Type expectedType, Func<Type, object, System.Collections.Generic.IEnumerable<IDataSerializer>> innerSerializers)
		{
			Type type = DataSerializer.ExtractXmlType(reader, null, name, expectedType);
			// The generic arguments come from the resolved closed type, which is either the type
			// attribute or the expected type.
			Type[] arguments = type.GetGenericArguments();
			object key = DataSerializer.DeserializeObject(reader.SelectSingleNode("Key"), null, "Key", arguments[0]);
			object value = DataSerializer.DeserializeObject(reader.SelectSingleNode("Value"), null, "Value", arguments[1]);
			// The key and value are passed to the pair's two-argument constructor.
			return Activator.CreateInstance(type, key, value);
		}
	}
}
