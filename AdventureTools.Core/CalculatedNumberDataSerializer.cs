/*
 * Writes the number's current calculated value as a FinalValue attribute; a null value's ToString
 * gives empty text.
 */
using System.Xml;
using System.Xml.Serialization;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
    public class CalculatedNumberDataSerializer : InformationalDataSerializer<CalculatedNumber>
    {
        protected override void WriteInformation(XmlWriter writer, CalculatedNumber data)
        {
            writer.WriteAttributeString("FinalValue", data.CalculatedValue.ToString());
        }
    }
}
