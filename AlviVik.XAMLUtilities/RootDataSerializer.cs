/*
 * Default root step of serialization. Writing emits the element's type information and, only when
 * WriteXmlType reports an opened element, runs each inner serializer and then closes the element.
 * Reading creates or reuses a target object, lets each inner serializer fill it, and returns it.
 * Array types are collected into a List<object> first and copied into a typed array at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using AlviVik.XAMLUtilities;

namespace AlviVik.XAMLUtilities
{
	public class RootDataSerializer : IRootDataSerializer
	{
		public void Serialize(XmlWriter writer, object data, string name, Type expectedType, IEnumerable<IDataSerializer> innerSerializers)
		{
			if (DataSerializer.WriteXmlType(writer, data, name, expectedType))
			{
				foreach (var innerSerializer in innerSerializers)
				{
					innerSerializer.Serialize(writer, data);
				}
				writer.WriteEndElement();
			}
		}

		public object Deserialize(XPathNavigator reader, object existingObject, string name, Type expectedType, Func<Type, object, IEnumerable<IDataSerializer>> innerSerializers)
		{
			Type deserType = DataSerializer.ExtractXmlType(reader, existingObject, name, expectedType);
			//create a file instance to load into
			if(existingObject == null)
			{
				if(deserType.IsArray)
				{
					existingObject = new List<object>();
				}
				else
				{
					existingObject = Activator.CreateInstance(deserType);
				}
			}
			foreach(IDataSerializer innerSerializer in innerSerializers(deserType, existingObject))
			{
				// Each serializer gets its own clone, so moving the navigator in one doesn't shift
				// the starting position for the next.
				XPathNavigator validationReader = reader.Clone();
				innerSerializer.Deserialize(validationReader, existingObject);
			}
			if (deserType.IsArray)
			{
				//if this is an array, we translated them into a list in the deserialization process, so, we need to translate back
				List<object> objects = existingObject as List<object>;
				object[] returnedObjecs = objects.ToArray();
				Array array = Array.CreateInstance(deserType.GetElementType(), returnedObjecs.Length);
				returnedObjecs.CopyTo(array, 0);
				return array;
			}
			else
			{
				return existingObject;
			}
		}
	}
}
