using System.Reflection;
using System.Windows;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Resource key of a view template, chosen by ViewID and optionally by the object's name.
	/// </summary>
	public class ViewKey : ResourceKey
	{
		public ViewKey(string viewID)
			: this(null, viewID)
		{
		}

		public ViewKey(string id, string viewID)
		{
			ID = id;
			ViewID = viewID;
		}

		public string ID { get; set; }
		public string ViewID { get; set; }

		public override Assembly Assembly
		{
			get { return null; }
		}

		public override bool Equals(object obj)
		{
			ViewKey other = obj as ViewKey;
			return other != null && other.ID == ID && other.ViewID == ViewID;
		}

		public override int GetHashCode()
		{
			return (ID ?? string.Empty).GetHashCode() ^ (ViewID ?? string.Empty).GetHashCode();
		}

		public override string ToString()
		{
			return ID == null ? ViewID : ID + "." + ViewID;
		}
	}
}
