namespace AdventureTools.Core
{
	public interface IHaveLevel
	{
		int Level
		{
			get;
			set;
		}
	}

	public static class LevelHelpers
	{
		/// <summary>
		/// Levels 1 to 10 give tier 1 and 11 to 20 tier 2; level 0 and a null source give 0.
		/// </summary>
		public static int GetTier(this IHaveLevel levelSource)
		{
            return levelSource != null ? (levelSource.Level + 9) / 10 : 0;
		}
	}
}
