using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
	/// <summary>
	/// A monster trait; a range above zero makes it an aura.
	/// </summary>
	public class MonsterTrait : MonsterComponent
	{
		public static PropertyUpdatePropertyData RangeProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterTrait), "Range");
		public static PropertyUpdatePropertyData DetailsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterTrait), "Details");

		public MonsterTrait()
		{
		}

		/// <summary>
		/// Aura size; it has no definition, so its value is what the user sets.
		/// </summary>
		private DetailedCalculatedNumber _Range;
		[Serialize, OwnedObject, Lazy, NameObject]
		public DetailedCalculatedNumber Range
		{
			get { return RangeProperty.GetPropertyValue(this, ref _Range); }
			set { RangeProperty.UpdatePropertyValue(this, ref _Range, value); }
		}

		private string _Details;
		[Serialize]
		public string Details
		{
			get { return DetailsProperty.GetPropertyValue(this, ref _Details); }
			set { DetailsProperty.UpdatePropertyValue(this, ref _Details, value); }
		}

		public override string Type
		{
			get { return "Trait"; }
		}
	}
}
