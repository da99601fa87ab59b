/*
 * Pairs a list of skill names with a list of difficulty classes for a levelled owner; Clone fills
 * a fresh check's own lists from this one.
 */
using System.Linq;
using System.Runtime.Serialization;

using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	[DataContract]
	public class SkillCheck : BaseOwnedObject< IHaveLevel >, System.ICloneable
	{
		#region Skills

		private ObservableList< string > skills;
		[Serialize]
		public ObservableList< string > Skills
		{
			get
			{
				// Created on first read through the setter, so Skills is never null to callers.
				if( skills == null )
					Skills = new ObservableList<string>();
				return skills;
			}
			set { UpdatePropertyValue( ref skills, value ); }
		}

		#endregion

		#region DifficultyClasses

		private ObservableList<DifficultyClass> _DifficultyClasses;
		public static PropertyUpdatePropertyData DifficultyClassesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(SkillCheck), "DifficultyClasses");

		[OwnedList]
		[Serialize]
		[Lazy]
		public ObservableList<DifficultyClass> DifficultyClasses
		{
			get
			{
				return DifficultyClassesProperty.GetPropertyValue(this, ref _DifficultyClasses);
			}
			set
			{
				DifficultyClassesProperty.UpdatePropertyValue(this, ref _DifficultyClasses, value);
			}
		}

		#endregion

		public object Clone()
		{
			SkillCheck copy = new SkillCheck();
			// Each difficulty class goes through ListHelpers.Clone one by one, so the copy does
			// not reuse the original's list.
			copy.DifficultyClasses.AddRange( DifficultyClasses.Select( dcn => ListHelpers.Clone(dcn) as DifficultyClass) );
			// Strings are immutable, so copying the names themselves is enough.
			copy.Skills.AddRange( Skills );
			return copy;
		}
	}
}
