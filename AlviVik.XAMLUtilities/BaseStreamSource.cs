using System.IO;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Base of the stream sources: opens a named stream, or returns null when there is none.
	/// </summary>
	public abstract class BaseStreamSource : IStreamSource
	{
		public abstract Stream Open(string streamName, bool useOfficial, FileMode fileMode, FileAccess fileAccess);

		/// <summary>
		/// Opens a file; a read of a missing file gives null, a write creates the folders.
		/// </summary>
		protected static Stream OpenFile(string path, FileMode fileMode, FileAccess fileAccess)
		{
			if (fileAccess == FileAccess.Read || fileMode == FileMode.Open)
			{
				if (!File.Exists(path))
				{
					return null;
				}
				return new FileStream(path, fileMode, fileAccess, FileShare.Read);
			}
			string directory = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(directory);
			return new FileStream(path, fileMode, fileAccess);
		}
	}
}
