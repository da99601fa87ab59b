/*
 * Loads a named list of elements. Enum types come from the enum's own values, but only in official
 * mode. Other types come from an XML document, which is deserialized, filtered to the element type
 * and then post-processed. A missing document gives null, and a load failure is traced and also
 * gives null.
 */
using System;
using System.Collections;
using System.Linq;
using AlviVik.XAMLUtilities;

namespace AlviVik.XAMLUtilities
{
	public class SimpleListLoader : ListLoader
	{
		protected internal override TElementType[] DeserializeList<TElementType>(string name)
		{
			if (typeof(TElementType).IsEnum)
			{
				if (DataSerializer.CurrentContext.UseOfficial)
				{
					return (TElementType[])Enum.GetValues(typeof(TElementType));
				}
				else
				{
					return null;
				}
			}
			else
			{
				//try to load the list from the source
				try
				{
					var document = RootListLoader.LoadDocument(name);
					if (document != null)
					{
						var returnedObject = DataSerializer.DeserializeObject(DataSerializer.OpenForDeserialization(document), null, null, null);
						return RootListLoader.PostProcessList<TElementType>(((IEnumerable)returnedObject).OfType<TElementType>().ToArray());
					}
				}
				catch (Exception e)
				{
					System.Diagnostics.Trace.TraceError("List {0} not loaded: {1}", name, e);
					return null;
				}
				return null;
			}
		}

		protected internal override System.Xml.XPath.XPathNavigator LoadDocument(string name)
		{
			// The document comes from this loader's stream source and is read as text or binary
			// according to the current context.
			return AlviVik.XAMLUtilities.StreamSource.OpenReadXml(this.StreamSource, name, DataSerializer.CurrentContext.UseOfficial, DataSerializer.CurrentContext.UseText);
		}
	}
}
