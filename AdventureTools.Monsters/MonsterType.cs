/*
 * A data-contract object under the MonsterData model root that adds nothing beyond what
 * BaseDataObject<MonsterData> provides.
 */
using AlviVik.XAMLUtilities;
using System.Runtime.Serialization;

namespace AdventureTools.Monsters
{
	/// <summary>
	/// Types of monsters
	/// </summary>
	[ModelRoot(typeof(MonsterData))]
	[DataContract]
	public class MonsterType : BaseDataObject<MonsterData>
	{			
        #region Constructor
        public MonsterType()
		{
		}
        #endregion
    }
}
