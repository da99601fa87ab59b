namespace AdventureTools.Monsters
{
	public static class MonsterHelpers
	{
		/// <summary>
		/// The definition ID of a defense, e.g. "DE5" for AC.
		/// </summary>
		public static string ToID(this Monster.DefenseName defenseName)
		{
			return Monster.DefenseNameToID[defenseName];
		}
	}
}
