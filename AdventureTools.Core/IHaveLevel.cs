/*
 * Describes owned objects that have a level and an optional experience amount, plus a tier helper.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	public interface IHaveLevel : IOwnedObject
	{
		int Level
		{
			get;
			set;
		}
		int? ExperienceAmount { get; }
	}

	public static class LevelHelpers
	{
		/// <summary>
		/// (level + 9) / 10 puts levels 1–10 in tier 1, 11–20 in tier 2 and 21 in tier 3; level 0
		/// or a null source gives 0.
		/// </summary>
		public static int GetTier(this IHaveLevel levelSource)
		{
            return levelSource != null ? (levelSource.Level + 9) / 10 : 0;
		}
	}
}
