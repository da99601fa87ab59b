/*
 * Base of the powers and traits in a monster's list, holding what both share: a name, keyword
 * references, a basic flag, an attack type and a template ID. MonsterPower adds action, usage and
 * attacks; MonsterTrait adds a range and details and fixes Type to "Trait". The class is abstract,
 * so a list of components can only be filled with instances of its subclasses.
 */
using AdventureTools.Core;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
	/// <summary>
	/// One entry in a monster's powers list: a power or a trait.
	/// </summary>
	public abstract class MonsterComponent : BaseOwnedObject, INamedObject, ICopyable
	{
		public static PropertyUpdatePropertyData NameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterComponent), "Name");
		public static PropertyUpdatePropertyData KeywordsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterComponent), "Keywords");
		public static PropertyUpdatePropertyData IsBasicProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterComponent), "IsBasic");
		public static PropertyUpdatePropertyData TypeProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterComponent), "Type");
		public static PropertyUpdatePropertyData TemplateIDProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterComponent), "TemplateID");

		private string _Name;
		[Serialize]
		public string Name
		{
			get { return NameProperty.GetPropertyValue(this, ref _Name); }
			set { NameProperty.UpdatePropertyValue(this, ref _Name, value); }
		}

		private ObservableList<ObjectReference<PowerKeyword, Keyword>> _Keywords;
		/// <summary>
		/// Each keyword is an ObjectReference between PowerKeyword and Keyword rather than the
		/// keyword object itself; Lazy creates the list on first read.
		/// </summary>
		[Serialize, OwnedList, Lazy]
		public ObservableList<ObjectReference<PowerKeyword, Keyword>> Keywords
		{
			get { return KeywordsProperty.GetPropertyValue(this, ref _Keywords); }
			set { KeywordsProperty.UpdatePropertyValue(this, ref _Keywords, value); }
		}

		private bool _IsBasic;
		[Serialize]
		public bool IsBasic
		{
			get { return IsBasicProperty.GetPropertyValue(this, ref _IsBasic); }
			set { IsBasicProperty.UpdatePropertyValue(this, ref _IsBasic, value); }
		}

		/// <summary>
		/// Attack type of a power ("Melee", "Ranged", ...); traits report "Trait".
		/// </summary>
		private string _Type;
		[Serialize]
		public virtual string Type
		{
			get { return TypeProperty.GetPropertyValue(this, ref _Type); }
			set { TypeProperty.UpdatePropertyValue(this, ref _Type, value); }
		}

		private string _TemplateID;
		[Serialize]
		public string TemplateID
		{
			get { return TemplateIDProperty.GetPropertyValue(this, ref _TemplateID); }
			set { TemplateIDProperty.UpdatePropertyValue(this, ref _TemplateID, value); }
		}

		public virtual void Copy(object other)
		{
			this.CopySerializedProperties(other);
		}
	}
}
