/*
 * A list loader that upgrades older documents with an XSLT stylesheet before they are
 * deserialized. A document is transformed when it has no version attribute, when its version is
 * below the loader's Version, or whenever Version is null. The compiled transform receives
 * extension objects for standard functions and for this loader, and its output is reparsed into a
 * fresh navigator. XslResolver supplies the stylesheets' base directory and returns no entity for
 * any URI.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using AlviVik.XAMLUtilities.Properties;

namespace AlviVik.XAMLUtilities
{
	public abstract class XslListLoader : ListLoader
	{
		public XslListLoader()
		{

		}

		public XslListLoader(ListLoader listLoader)
			:base(listLoader)
		{
		}

		protected abstract string TransformLocation { get; }

		private XslCompiledTransform transform;

		protected internal override XPathNavigator LoadDocument(string name)
		{
			XPathNavigator document = base.LoadDocument(name);
			if (document != null
				&& RequiresTransform(document))
			{

				// The transform is compiled once per loader, on the first document that needs an
				// upgrade.
				if (transform == null)
				{
					XslCompiledTransform compiled = new XslCompiledTransform();
					compiled.Load(Path.Combine(XslResolver.OfficialBaseUri.ToString(), TransformLocation));
					transform = compiled;
				}
				using (MemoryStream stream = new MemoryStream())
				{
					XsltArgumentList arguments = new XsltArgumentList();
					InitializeXsltArgumentList(arguments);
					transform.Transform(document, arguments, new XmlTextWriter(stream, Encoding.UTF8));
					stream.Position = 0;
					document = new XPathDocument(stream).CreateNavigator();
				}
			}
			return document;
		}

		protected virtual void InitializeXsltArgumentList(XsltArgumentList args)
		{
			args.AddExtensionObject("http://www.publisher.example/xpath/functions", new StandardXPathFunctions());
			args.AddExtensionObject(Xmlns, this);
		}

		protected virtual bool RequiresTransform(XPathNavigator document)
		{
			if (Version == null)
			{
				return true;
			}
			// Example: a document at version 1.2 is transformed when Version is 2.0, and one at
			// 2.0 is not. An attribute that isn't a valid version string makes the Version
			// constructor throw.
			string versionText = document.GetAttribute("version", Xmlns);
			if (String.IsNullOrEmpty(versionText))
			{
				return true;
			}
			Version version = new Version(versionText);
			return version < Version;
		}
	}

	public class XslResolver : XmlResolver
	{
		public static readonly Uri OfficialBaseUri = new Uri(Path.GetDirectoryName(typeof(XslResolver).Assembly.Location));

		public override System.Net.ICredentials Credentials
		{
			set { }
		}

		public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
		{
			return null;
		}
	}
}
