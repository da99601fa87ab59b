/*
 * Extension methods that open text or binary XML for reading or writing, from an IStreamSource or
 * a raw stream. Reading loads the whole stream into an XPathDocument and then closes both reader
 * and stream, so callers get a navigator rather than an open stream. BaseWrapperStreamSource
 * passes Open calls through to another source and returns null when none is set.
 */
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using AlviVik.XAMLUtilities.Properties;
using CultureInfo = System.Globalization.CultureInfo;

namespace AlviVik.XAMLUtilities
{
	public static class StreamSource
	{
		public static XPathNavigator OpenReadXml(this IStreamSource streamSource, string streamName, bool useOfficial, bool useText)
		{
			var stream = streamSource.Open(streamName, useOfficial, FileMode.Open, FileAccess.Read);
			if (stream == null)
			{
				return null;
			}
			return OpenReadXml(stream, useText);
		}

		public static XPathNavigator OpenReadXml(this Stream stream, bool useText, bool tryOther = true)
		{
			if (stream == null)
			{
				return null;
			}
			XmlReader reader = useText ? XmlDictionaryReader.CreateTextReader(stream, XmlDictionaryReaderQuotas.Max) : XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max);
			// If parsing fails and the stream can seek, it rewinds and retries once in the other
			// format with tryOther false, so at most two attempts are made.
			try
			{
				return new XPathDocument(reader).CreateNavigator();
			}
			catch
			{
				//if the text/binary read fails, the other method might work, so try that once
				if (tryOther && stream.CanSeek)
				{
					stream.Seek(0, SeekOrigin.Begin);
					return OpenReadXml(stream, !useText, false);
				}
				else
				{
					throw;
				}
			}
			finally
			{
				reader.Close();
				stream.Close();
			}
		}

		public static XmlWriter OpenWriteXml(this IStreamSource streamSource, string streamName, bool useOfficial, bool useText)
		{
			var stream = streamSource.Open(streamName, useOfficial, FileMode.Create, FileAccess.ReadWrite);
			return OpenWriteXml(stream, useText);
		}

		public static XmlWriter OpenWriteXml(this Stream stream, bool useText)
		{
			// Both writers close the stream when the writer closes, so callers only need to
			// dispose the writer.
			return useText ? XmlWriter.Create(stream, new XmlWriterSettings { CloseOutput = true, Indent = true }) : XmlDictionaryWriter.CreateBinaryWriter(stream, null, null, true);
		}
	}

	public class BaseWrapperStreamSource : BaseStreamSource, IWrapperStreamSource
	{
		public BaseWrapperStreamSource(IStreamSource baseStreamSource)
		{
			BaseStreamSource = baseStreamSource;
		}

		#region IWrapperStreamSource Members

		public IStreamSource BaseStreamSource { get; set; }
		public override Stream Open(string streamName, bool useOfficial, FileMode fileMode, FileAccess fileAccess)
		{
			if (BaseStreamSource != null)
			{
				return BaseStreamSource.Open(streamName, useOfficial, fileMode, fileAccess);
			}
			else
			{
				return null;
			}
		}
		#endregion
	}
}
