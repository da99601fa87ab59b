/*
 * A source book, stored as a CoreData model root, keeps an ID, name and URL, and derives a short
 * abbreviation from the name.
 */
using System.Linq;
using System.Runtime.Serialization;

using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	[DataContract]
	[ModelRoot( typeof( CoreData ) )]
	public class SourceBook : BaseOwnedObject,
	  IDataItem,
	  INamedObject
	{
		#region ID

		private string id;
		[Serialize]
		public string ID
		{
			get { return id; }
			set { UpdatePropertyValue( ref id, value ); }
		}

		#endregion

		#region Name

		private string name;
		[Serialize]
		[DependentProperty( "Abbreviation" )]
		public string Name
		{
			get { return name; }
			set { UpdatePropertyValue( ref name, value ); }
		}

		#endregion

		#region Abbreviation

		/// <summary>
		/// Property data for Abbreviation, which has no backing field and is recomputed on every
		/// read.
		/// </summary>
		public static PropertyUpdatePropertyData AbbreviationProperty = PropertyUpdateData.GetPropertyUpdateData( typeof( SourceBook ), "Abbreviation" );
		public string Abbreviation
		{
			// Keeps only the uppercase letters and digits of Name, so "Player's Handbook 2" gives
			// "PH2"; a null Name makes ToCharArray throw.
			get	{ return new string( Name.ToCharArray().Where( c => char.IsUpper( c ) || char.IsNumber( c ) ).ToArray() ); }
		}

		#endregion

		#region URL

		private string url;
		[Serialize]
		public string URL
		{
			get	{ return url; }
			set { UpdatePropertyValue( ref url, value ); }
		}

		#endregion
	}
}
