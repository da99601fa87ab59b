using System.Runtime.Serialization;
using AdventureTools.Core;

namespace AdventureTools.Monsters
{
	/// <summary>
	/// A monster's saving throw bonus, computed by the saving-throw definition, with details such
	/// as "+5 against charm".
	/// </summary>
	[DataContract]
	public class MonsterSavingThrow : DetailedCalculatedNumber
	{
		public MonsterSavingThrow()
		{
			// The definition is looked up by this ID.
			ID = "SavingThrow";
		}
	}
}
