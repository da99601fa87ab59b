/*
 * Writes primitive values as invariant-culture text and reads them back, with byte arrays as
 * Base64 and booleans in lowercase. As an inner serializer it only writes. Reading happens in the
 * root Deserialize, which converts the element text to the type named in the XML, while root
 * writing is handed to the default root serializer.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using AlviVik.XAMLUtilities;

namespace AlviVik.XAMLUtilities
{
	public class PrimitiveDataSerializer : IRootDataSerializer, IDataSerializer
	{
		#region IDataSerializer Members

		public void Serialize(XmlWriter writer, object data)
		{
			string text = null;
			byte[] bytes = data as byte[];
			if (bytes != null)
			{
				text = Convert.ToBase64String(bytes);
			}
			else if (data != null)
			{
				text = Convert.ToString(data, CultureInfo.InvariantCulture);
			}
			if (data is Boolean)
			{
				//make sure boolean values are lowercase
				text = text.ToLowerInvariant();
			}
			writer.WriteValue(text);
		}

		public void Deserialize(XPathNavigator reader, object data)
		{
		}

		#endregion

		#region IRootDataSerializer Members

		public void Serialize(XmlWriter writer, object data, string name, Type expectedType, IEnumerable<IDataSerializer> innerSerializers)
		{
			DataSerializer.DefaultRootSerializer.Serialize(writer, data, name, expectedType, innerSerializers);
		}

		public object Deserialize(XPathNavigator reader, object existingObject, string name, Type expectedType, Func<Type, object, IEnumerable<IDataSerializer>> innerSerializers)
		{
			Type type = DataSerializer.ExtractXmlType(reader, existingObject, name, expectedType);
			string text = reader.Value;
			if (type == typeof(byte[]))
			{
				return Convert.FromBase64String(text);
			}
			else if (type.IsEnum)
			{
				return Enum.Parse(type, text);
			}
			else
			{
				// Conversion tries the invariant culture first, then the current culture. If both
				// fail it returns null for strings and a default instance for other types; for
				// example, "abc" read as Int32 gives 0.
				try
				{
					return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
				}
				catch
				{
					try
					{
						return Convert.ChangeType(text, type);
					}
					catch
					{
						if (type == typeof(String))
						{
							return null;
						}
						else
						{
							return Activator.CreateInstance(type);
						}
					}
				}
			}
		}

		#endregion
	}
}
