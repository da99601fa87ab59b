/*
 * A primary role is a CoreData model root that maps names to integer attack bonuses.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	[ModelRoot( typeof( CoreData ) )]
	[DataContract]
	public class PrimaryRole : BaseDataObject<CoreData>, IDoNotWriteReferenceInformation
	{
		#region AttackBonuses

		Dictionary<string, int> attackBonuses;
		[Serialize()]
		public Dictionary<string, int> AttackBonuses
		{
			get
			{
				// On first read a missing dictionary is created and stored through the setter, so
				// callers never receive null.
				if( attackBonuses == null )
					AttackBonuses = new Dictionary<string, int>();
				return attackBonuses;
			}
			set { UpdatePropertyValue( ref attackBonuses, value ); }
		}

		#endregion
	}
}
