using System;
using System.IO;
using System.Reflection;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Opens the stream name as a file path, as given; used for import and export.
	/// </summary>
	public class FileStreamSource : BaseStreamSource
	{
		public override Stream Open(string streamName, bool useOfficial, FileMode fileMode, FileAccess fileAccess)
		{
			return OpenFile(streamName, fileMode, fileAccess);
		}
	}

	/// <summary>
	/// Maps a stream name to "&lt;root&gt;/&lt;name&gt;&lt;Extension&gt;": official data under BaseFilePath (relative
	/// paths are taken from the program folder), user data under CustomDataRoot.
	/// </summary>
	public class DataStoreFileStreamSource : BaseStreamSource
	{
		public string BaseFilePath { get; set; }

		public string Extension { get; set; }

		private string customStoreRoot;
		/// <summary>
		/// The per-user folder that holds user data and its backups.
		/// </summary>
		public string CustomStoreRoot
		{
			get
			{
				if (customStoreRoot == null)
				{
					Assembly entry = Assembly.GetEntryAssembly();
					customStoreRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
						"AlviVik", entry != null ? entry.GetName().Name : "Data");
				}
				return customStoreRoot;
			}
			set { customStoreRoot = value; }
		}

		private string customDataRoot;
		public string CustomDataRoot
		{
			get { return customDataRoot ?? Path.Combine(CustomStoreRoot, "Data"); }
			set { customDataRoot = value; }
		}

		public string GetPath(string streamName, bool useOfficial)
		{
			string root = useOfficial ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, BaseFilePath ?? "") : CustomDataRoot;
			return Path.Combine(root, streamName + Extension);
		}

		public override Stream Open(string streamName, bool useOfficial, FileMode fileMode, FileAccess fileAccess)
		{
			return OpenFile(GetPath(streamName, useOfficial), fileMode, fileAccess);
		}
	}
}
