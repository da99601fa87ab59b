/*
 * Holds a sense's serialized default range under the MonsterData root, which SenseReference draws
 * on when the sense it references changes.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
	/// <summary>
	/// Definition of a sense - darkvision, blindsense, etc
	/// </summary>
	[ModelRoot(typeof(MonsterData))]
	public class Sense : BaseDataObject<MonsterData>
	{
		/// <summary>
		/// Shared descriptor that the DefaultRange getter and setter both go through, passing the
		/// backing field by reference.
		/// </summary>
		public static PropertyUpdatePropertyData DefaultRangeProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Sense), "DefaultRange");

		private int _DefaultRange;
		[Serialize]
		public int DefaultRange
		{
			get { return DefaultRangeProperty.GetPropertyValue(this, ref _DefaultRange); }
			set { DefaultRangeProperty.UpdatePropertyValue(this, ref _DefaultRange, value); }
		}

		public Sense()
		{
		}
	}
}
