using AlviVik.XAMLUtilities;
using System.Runtime.Serialization;

namespace AdventureTools.Monsters
{
	/// <summary>
	/// Origin of a monster - natural, fey, shadow, etc
	/// </summary>
	[ModelRoot(typeof(MonsterData))]
	[DataContract]
	public class MonsterOrigin : BaseDataObject<MonsterData>
	{
		public MonsterOrigin()
		{
		}
	}
}
