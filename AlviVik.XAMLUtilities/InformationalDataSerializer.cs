using System.Xml;
using System.Xml.XPath;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Writes information about a T that is never read back.
	/// </summary>
	public abstract class InformationalDataSerializer<T> : IDataSerializer
	{
		protected abstract void WriteInformation(XmlWriter writer, T data);

		public void Serialize(XmlWriter writer, object data)
		{
			if (data is T)
			{
				WriteInformation(writer, (T)data);
			}
		}

		public void Deserialize(XPathNavigator reader, object data)
		{
		}
	}
}
