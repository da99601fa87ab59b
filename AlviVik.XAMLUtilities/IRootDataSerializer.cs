/*
 * Root-level XML serializer taking a name, expected type and inner serializers; deserializing may
 * reuse an existing object and looks up inner serializers per type.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace AlviVik.XAMLUtilities {
  public interface IRootDataSerializer {
    void Serialize(XmlWriter writer, object data, string name, Type expectedType, IEnumerable<IDataSerializer> innerSerializers);

    object Deserialize(XPathNavigator reader, object existingObject, string name, Type expectedType, Func<Type, object, IEnumerable<IDataSerializer>> innerSerializers);
  }
}
