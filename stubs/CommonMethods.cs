// Stand-in for the maker's update-client library (ApplicationUpdate.Client.CommonMethods), which is not available.
// It decrypts nothing: the stream is handed on unchanged.
using System;
using System.IO;

namespace ApplicationUpdate.Client
{
	public static class CommonMethods
	{
		public static Stream GetDecryptedStream(Guid appGuid, Stream stream)
		{
			return stream;
		}
	}
}
