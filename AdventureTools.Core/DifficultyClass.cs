/*
 * Holds one difficulty value as a detailed calculated number, stored through shared property data,
 * and copies itself with a DC produced by ListHelpers.Clone.
 */
using System;

using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	public class DifficultyClass : BaseOwnedObject, ICloneable
	{
		#region DC

		private DetailedCalculatedNumber _DC;
		[Serialize]
		[NameObject]
		[DefinedCalculatedNumber]
		[OwnedObject]
		public DetailedCalculatedNumber DC
		{
			get
			{
				return DCProperty.GetPropertyValue( this, ref _DC );
			}
			set
			{
				DCProperty.UpdatePropertyValue( this, ref _DC, value );
			}
		}

		/// <summary>
		/// Found by type and name, so the string must match the DC property.
		/// </summary>
		public static PropertyUpdatePropertyData DCProperty = PropertyUpdateData.GetPropertyUpdateData( typeof( DifficultyClass ), "DC" );

		#endregion

		public object Clone()
		{
			return new DifficultyClass()
			{
				DC = ListHelpers.Clone( DC ) as DetailedCalculatedNumber
			};
		}

	}
}
