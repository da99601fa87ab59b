using System;
using System.Linq;
using System.Reflection;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
    /// <summary>
    /// Base for objects users keep in their own store (monsters): ID and name, the official flag,
    /// the header/body split, copying and export to a file.
    /// </summary>
    public abstract class BaseUserDataObject<TModelRootType> : BaseOwnedObject<TModelRootType>,
        IDataItem, INamedObject, IStoredModelObject, IIndexable, IExportable, ICopyable
        where TModelRootType : ModelRoot, new()
    {
        public static PropertyUpdatePropertyData IDProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BaseUserDataObject<TModelRootType>), "ID");
        public static PropertyUpdatePropertyData NameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BaseUserDataObject<TModelRootType>), "Name");
        public static PropertyUpdatePropertyData IsOfficialProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BaseUserDataObject<TModelRootType>), "IsOfficial");
        public static PropertyUpdatePropertyData IsBodyLoadedProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BaseUserDataObject<TModelRootType>), "IsBodyLoaded");

        private string _ID;
        [Serialize]
        public string ID
        {
            get { return IDProperty.GetPropertyValue(this, ref _ID); }
            set { IDProperty.UpdatePropertyValue(this, ref _ID, value); }
        }

        private string _Name;
        [Serialize(Modes = SerializationMode.HandleHeader | SerializationMode.HandleBody | SerializationMode.Information)]
        public string Name
        {
            get { return NameProperty.GetPropertyValue(this, ref _Name); }
            set { NameProperty.UpdatePropertyValue(this, ref _Name, value); }
        }

        /// <summary>
        /// Set by the model root when the object comes from the official store.
        /// </summary>
        private bool _IsOfficial;
        [CallOnChangedMethod]
        public bool IsOfficial
        {
            get { return IsOfficialProperty.GetPropertyValue(this, ref _IsOfficial); }
            set { IsOfficialProperty.UpdatePropertyValue(this, ref _IsOfficial, value); }
        }

        public virtual void OnIsOfficialChanged()
        {
        }

        private bool _IsBodyLoaded;
        public bool IsBodyLoaded
        {
            get { return IsBodyLoadedProperty.GetPropertyValue(this, ref _IsBodyLoaded); }
            set { IsBodyLoadedProperty.UpdatePropertyValue(this, ref _IsBodyLoaded, value); }
        }

        private IIndexable owningIndexable;
        /// <summary>
        /// A stored object is its own top-level indexable unless another one is set.
        /// </summary>
        public IIndexable OwningIndexable
        {
            get { return owningIndexable ?? this; }
            set { owningIndexable = value; }
        }

        public virtual string DefaultExtension
        {
            get { return ".xml"; }
        }

        public virtual string DefaultFilename
        {
            get { return (Name ?? ID) + DefaultExtension; }
        }

        /// <summary>
        /// The root names the export after the list of the type it is given, so the runtime type
        /// is passed rather than this base type.
        /// </summary>
        public void Export(string filename)
        {
            var export = typeof(ModelRoot).GetMethods().First(m => m.Name == "Export" && m.IsGenericMethodDefinition);
            export.MakeGenericMethod(GetType()).Invoke(ModelRoots<TModelRootType>.Instance, new object[] { this, filename });
        }

        /// <summary>
        /// Copies every serialized member of the other object into this one. The copy gets its body
        /// from the other object, so its own body is never loaded.
        /// </summary>
        public virtual void Copy(object other)
        {
            IsBodyLoaded = true;
            var otherObject = other as BaseUserDataObject<TModelRootType>;
            if (otherObject != null)
                IsOfficial = otherObject.IsOfficial;
            this.CopySerializedProperties(other);
        }
    }

    public static class CopyHelpers
    {
        /// <summary>
        /// Copies each public writable [Serialize] property of source into target; owned children
        /// already on the target are copied into rather than replaced.
        /// </summary>
        public static void CopySerializedProperties(this object target, object source)
        {
            if (source == null)
                return;
            foreach (var pi in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (pi.GetIndexParameters().Length != 0 || pi.GetSetMethod() == null || pi.GetGetMethod() == null
                    || !pi.IsDefined(typeof(SerializeAttribute), true) || !pi.DeclaringType.IsInstanceOfType(source))
                    continue;
                pi.SetValue(target, ListHelpers.Clone(pi.GetValue(source, null), pi.GetValue(target, null)), null);
            }
        }
    }
}
