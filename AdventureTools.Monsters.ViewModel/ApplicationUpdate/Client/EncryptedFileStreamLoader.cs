/*
 * Stream source that decrypts official files using the application Guid and passes every other
 * file through unchanged.
 */
using AlviVik.XAMLUtilities;
using System.IO;
using System;

namespace ApplicationUpdate.Client
{
	public class EncryptedFileStreamLoader : BaseWrapperStreamSource
	{
		public Guid AppGuid
		{
			get;
			set;
		}

		public EncryptedFileStreamLoader(Guid appGuid, IStreamSource baseStreamSource)
			: base(baseStreamSource)
		{
			AppGuid = appGuid;
		}

		public override Stream Open(string fileName, bool useOfficial, FileMode fileMode, FileAccess fileAccess)
		{
			if (useOfficial)
			{
				var testStream = base.Open(fileName, useOfficial, fileMode, fileAccess);
				// A null base stream is returned as is, so decryption only ever receives an opened
				// stream.
				if (testStream == null)
					return null;

				return CommonMethods.GetDecryptedStream(AppGuid, testStream);
			}

			return base.Open(fileName, useOfficial, fileMode, fileAccess);
		}
	}
}
