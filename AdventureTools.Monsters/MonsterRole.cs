using System.Collections.Generic;
using System.Runtime.Serialization;
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
	/// <summary>
	/// Main role of a monster (brute, soldier, ...). Kept in the core "PrimaryRole" list next to
	/// plain primary roles.
	/// </summary>
	[ModelRoot(typeof(CoreData), ListName = "PrimaryRole")]
	[DataContract]
	public class MonsterRole : PrimaryRole
	{
		public static PropertyUpdatePropertyData PrimaryAbilityScoreProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterRole), "PrimaryAbilityScore");
		public static PropertyUpdatePropertyData HitPointsPerLevelProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterRole), "HitPointsPerLevel");

		/// <summary>
		/// ID of the ability score that gets the role's +6.
		/// </summary>
		private string _PrimaryAbilityScore;
		[Serialize]
		public string PrimaryAbilityScore
		{
			get { return PrimaryAbilityScoreProperty.GetPropertyValue(this, ref _PrimaryAbilityScore); }
			set { PrimaryAbilityScoreProperty.UpdatePropertyValue(this, ref _PrimaryAbilityScore, value); }
		}

		/// <summary>
		/// Bonus over the level for each defense, keyed by defense ID.
		/// </summary>
		Dictionary<string, int> defenseBonuses;
		[Serialize]
		public Dictionary<string, int> DefenseBonuses
		{
			get
			{
				if (defenseBonuses == null)
					DefenseBonuses = new Dictionary<string, int>();
				return defenseBonuses;
			}
			set { UpdatePropertyValue(ref defenseBonuses, value); }
		}

		/// <summary>
		/// Hit points the role gives per level (and once more at the start).
		/// </summary>
		private int _HitPointsPerLevel;
		[Serialize]
		public int HitPointsPerLevel
		{
			get { return HitPointsPerLevelProperty.GetPropertyValue(this, ref _HitPointsPerLevel); }
			set { HitPointsPerLevelProperty.UpdatePropertyValue(this, ref _HitPointsPerLevel, value); }
		}
	}
}
