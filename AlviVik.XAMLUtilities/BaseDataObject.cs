/*
 * Gives data objects an ID, a Name and a Description, each kept in a private backing field and
 * read or written only through a static PropertyUpdatePropertyData descriptor for that property.
 * The non-generic BaseDataObject fixes the owner type to object.
 */
using System.ComponentModel;
using System.Xml.XPath;
using AlviVik.XAMLUtilities.Properties;

namespace AlviVik.XAMLUtilities
{
	public class BaseDataObject : BaseDataObject<object>
	{
	}

	public class BaseDataObject<TOwnerType> : BaseOwnedObject<TOwnerType>,
		INamedObject, IDataItem 
		where TOwnerType : class
	{
		[Serialize]
		public string ID
		{
			get
			{
				return IDProperty.GetPropertyValue<string>(this, ref _ID);
			}
			set
			{
				IDProperty.UpdatePropertyValue<string>(this, ref _ID, value);
			}
		}
		/// <summary>
		/// A static field of a generic class exists once per closed type, so each TOwnerType gets
		/// its own ID descriptor.
		/// </summary>
		public static PropertyUpdatePropertyData IDProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BaseDataObject<TOwnerType>), "ID");
		private string _ID;

		/// <summary>
		/// Name is serialized in the header, body and information modes, while ID and Description
		/// use the attribute's default modes.
		/// </summary>
		[Serialize(Modes=SerializationMode.HandleHeader | SerializationMode.HandleBody | SerializationMode.Information)]
		public string Name
		{
			get
			{
				return NameProperty.GetPropertyValue<string>(this, ref _Name);
			}
			set
			{
				NameProperty.UpdatePropertyValue<string>(this, ref _Name, value);
			}
		}
		public static PropertyUpdatePropertyData NameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BaseDataObject<TOwnerType>), "Name");
		private string _Name;

		[Serialize]
		public string Description
		{
			get
			{
				return DescriptionProperty.GetPropertyValue<string>(this, ref _Description);
			}
			set
			{
				DescriptionProperty.UpdatePropertyValue<string>(this, ref _Description, value);
			}
		}
		public static PropertyUpdatePropertyData DescriptionProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BaseDataObject<TOwnerType>), "Description");
		private string _Description;
	}
}
