/*
 * Writes an object's data to XML and reads it back into an existing object.
 */
using System.Xml;
using System.Xml.XPath;

namespace AlviVik.XAMLUtilities {
  public interface IDataSerializer {
    void Serialize(XmlWriter writer, object data);

    void Deserialize(XPathNavigator reader, object data);
  }
}
