using System;
using System.Xml.XPath;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Loads the lists of a model root from named documents. A loader may wrap an inner loader,
	/// which then does the work the wrapper does not override.
	/// </summary>
	public abstract class ListLoader
	{
		protected ListLoader()
		{
		}

		protected ListLoader(ListLoader innerListLoader)
		{
			InnerListLoader = innerListLoader;
		}

		public ListLoader InnerListLoader { get; private set; }

		private IStreamSource streamSource;
		public virtual IStreamSource StreamSource
		{
			get { return InnerListLoader != null ? InnerListLoader.StreamSource : streamSource; }
			set
			{
				if (InnerListLoader != null)
				{
					InnerListLoader.StreamSource = value;
				}
				else
				{
					streamSource = value;
				}
			}
		}

		/// <summary>
		/// The current data version; older documents are upgraded by XslListLoader.
		/// </summary>
		public virtual Version Version { get; set; }

		/// <summary>
		/// The namespace of the version attribute and of the loader's XSL extension object.
		/// </summary>
		public virtual string Xmlns { get; set; }

		/// <summary>
		/// Loads a list in its own serialization session.
		/// </summary>
		public TElementType[] DeserializeList<TElementType>(ModelRoot root, ListLoader rootLoader, string name, bool useOfficial, SerializationMode mode)
		{
			TElementType[] result = null;
			DataSerializer.ExecuteSerializationSession(root, rootLoader, name, useOfficial, mode, () => result = DeserializeList<TElementType>(name));
			return result;
		}

		protected internal virtual TElementType[] DeserializeList<TElementType>(string name)
		{
			return InnerListLoader != null ? InnerListLoader.DeserializeList<TElementType>(name) : null;
		}

		protected internal virtual XPathNavigator LoadDocument(string name)
		{
			if (InnerListLoader != null)
			{
				return InnerListLoader.LoadDocument(name);
			}
			return AlviVik.XAMLUtilities.StreamSource.OpenReadXml(StreamSource, name, DataSerializer.CurrentContext.UseOfficial, DataSerializer.CurrentContext.UseText);
		}

		protected internal virtual TElementType[] PostProcessList<TElementType>(TElementType[] list)
		{
			return InnerListLoader != null ? InnerListLoader.PostProcessList(list) : list;
		}

		/// <summary>
		/// The outermost loader of the current session, so a wrapping loader sees every document.
		/// </summary>
		protected ListLoader RootListLoader
		{
			get { return DataSerializer.CurrentContext.ListLoader ?? this; }
		}
	}
}
