/*
 * Caches one model root per type and, inside each root, one observable list per list name; each
 * list is built from its configured list loader and written back by Save. ModelRoots<T> creates
 * and registers its root when the generic type is first touched, and ModelRoots reaches roots by
 * Type through that same path. Per-list settings are ModelRootConfig objects in a static table
 * keyed by name, cloned from the root's default config, which is cloned from GlobalConfig.
 * Separate paths export, read back and import single objects, and LoadBody reads an indexed
 * object's body from a per-ID document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.XPath;

namespace AlviVik.XAMLUtilities
{
    public static class ModelRoots<TModelRootType> where TModelRootType : ModelRoot, new()
    {
        /// <summary>
        /// Runs once per closed generic type, before its first member is used; registering here is
        /// what makes a root visible to GetModelRoot, GetAllModelRoots and FlushAllData.
        /// </summary>
        static ModelRoots()
        {
            ModelRoots<TModelRootType>.instance = new TModelRootType();
            ModelRoots.modelRoots.Add(typeof(TModelRootType), ModelRoots<TModelRootType>.instance);
        }

        private static TModelRootType instance;
        public static TModelRootType Instance
        {
            get
            {
                return ModelRoots<TModelRootType>.instance;
            }
        }

        /// <summary>
        /// The body is empty, but the first call still runs the static constructor, which creates
        /// and registers the root.
        /// </summary>
        public static void EnsureInstance()
        {
        }
    }

    /// <summary>
    /// Provides a single point of contact for working with models.
    /// </summary>
    public static class ModelRoots
    {
        /// <summary>
        /// Filled only by the generic static constructor, with one entry per root type.
        /// </summary>
        internal static Dictionary<Type, ModelRoot> modelRoots = new Dictionary<Type, ModelRoot>();
        public static ModelRoot GetModelRoot(Type type)
        {
            ModelRoot modelRoot;
            // For an unregistered type, reading Instance on the closed ModelRoots<> runs its
            // static constructor, which creates and registers the root, so the next call finds it
            // here. MakeGenericType throws if the type is not a ModelRoot with a public
            // parameterless constructor.
            if (!modelRoots.TryGetValue(type, out modelRoot))
            {
                PropertyInfo pi = typeof(ModelRoots<>).MakeGenericType(type).GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
                return pi.GetValue(null, null) as ModelRoot;
            }
            return modelRoot;
        }

        public static IEnumerable<ModelRoot> GetAllModelRoots()
        {
            // Only roots whose generic holder has already been initialized appear here.
            return modelRoots.Values;
        }

        public static IEnumerable<Type> GetAllKnownTypes()
        {
            // Concatenates the GetKnownTypes lists of the registered roots; a type returned by
            // several roots appears several times.
            return modelRoots.Values.SelectMany(m => m.GetKnownTypes());
        }

        /// <summary>
        /// Drops the cached lists of every registered root, so the next GetData on each loads
        /// again; changes not yet saved are not written.
        /// </summary>
        public static void FlushAllData()
        {
            foreach (ModelRoot root in GetAllModelRoots())
            {
                root.FlushData();
            }
        }

        /// <summary>
        /// Ensures that a backup folder is used with all the data files that were originally loaded for this model root
        /// </summary>
        public static void EnsureBackup(this ModelRootConfig config, string name)
        {
            // The backup goes to CustomStoreRoot/name and is a one-time snapshot: once that folder
            // exists nothing is copied again, even if the data files have changed. Only files
            // directly inside CustomDataRoot are copied, not subfolders.
            string basePath = Path.Combine(config.OriginalStreamSource.CustomStoreRoot, name);
            if (!Directory.Exists(basePath) && Directory.Exists(config.OriginalStreamSource.CustomDataRoot))
            {
                Directory.CreateDirectory(basePath);
                foreach (var file in Directory.GetFiles(config.OriginalStreamSource.CustomDataRoot))
                {
                    File.Copy(file, Path.Combine(basePath, Path.GetFileName(file)));
                }
            }
        }
    }

    /// <summary>
    /// Defines the configuration used by various mechanisms for serializing and deserializing objects to and from sources
    /// </summary>
    public class ModelRootConfig : ICopyable
    {
        public ModelRootConfig()
        {
            // With LoadInitialData off, lists start empty, LoadBody reads nothing, and SaveData
            // writes every element.
            LoadInitialData = true;
        }

        public object ModelRootOwner { get; set; }

        /// <summary>
        /// Null means that only those objects which have been marked as "IsOfficial" will be exported as text
        /// </summary>
        public bool? ExportText { get; set; }
        /// <summary>
        /// A null ExportText falls back to the caller's flag, so ShouldExportText(true) is true and
        /// ShouldExportText(false) is false; a set value overrides both.
        /// </summary>
        public bool ShouldExportText(bool useOfficial)
        {
            return ExportText.GetValueOrDefault(useOfficial);
        }

        /// <summary>
        /// If this is true, the serializer will assume all objects are "official" and skip the ID status check
        /// </summary>
        public bool TreatAllAsOfficial { get; set; }

        /// <summary>
        /// This should only be FALSE for "build my own" style applications
        /// </summary>
        public bool LoadInitialData { get; set; }

        private ListLoader originalListLoader;
        public ListLoader OriginalListLoader
        {
            get
            {
                // Created over OriginalStreamSource, so later DataRoot changes still reach this
                // loader as long as its StreamSource is not replaced.
                if (originalListLoader == null)
                {
                    originalListLoader = new SimpleListLoader { StreamSource = OriginalStreamSource };
                }
                return originalListLoader;
            }
            set
            {
                originalListLoader = value;
            }
        }

        private ListLoader listLoader;
        public ListLoader ListLoader
        {
            get
            {
                if (listLoader == null)
                {
                    // Without an explicit loader, ListLoader becomes the very same object as
                    // OriginalListLoader, so changing the stream source of one changes the other.
                    ListLoader = OriginalListLoader;
                }
                return listLoader;
            }
            set
            {
                listLoader = value;
            }
        }

        private ListLoader importExportListLoader;
        public ListLoader ImportExportListLoader
        {
            get
            {
                if (importExportListLoader == null)
                {
                    // Kept apart from the data loaders, so exports and imports do not go through
                    // the data store stream source.
                    importExportListLoader = new SimpleListLoader { StreamSource = new FileStreamSource() };
                }
                return importExportListLoader;
            }
            set
            {
                importExportListLoader = value;
            }
        }

        private DataStoreFileStreamSource originalStreamSource;
        public DataStoreFileStreamSource OriginalStreamSource
        {
            get
            {
                if (originalStreamSource == null)
                {
                    // Default store: base path Data with the .data extension.
                    originalStreamSource = new DataStoreFileStreamSource() { BaseFilePath = "Data", Extension = ".data" };
                }
                return originalStreamSource;
            }
            private set
            {
                originalStreamSource = value;
            }
        }

        /// <summary>
        /// This is convenience property that just gets/sets the stream source for the original list loader
        /// </summary>
        public IStreamSource StreamSource
        {
            get
            {
                return OriginalListLoader.StreamSource;
            }
            // Creates OriginalListLoader first if needed; OriginalStreamSource keeps its old
            // value, so after this DataRoot no longer reaches that loader.
            set
            {
                OriginalListLoader.StreamSource = value;
            }
        }

        /// <summary>
        /// This is a convenience property that just gets/sets the base file path for the original data stream source
        /// </summary>
        public string DataRoot
        {
            get
            {
                return OriginalStreamSource.BaseFilePath;
            }
            set
            {
                // Edits the shared OriginalStreamSource in place, so every loader still built over
                // it picks up the new path.
                OriginalStreamSource.BaseFilePath = value;
            }
        }

        /// <summary>
        /// other must be a ModelRootConfig. Loaders are copied by reference, and reading them from
        /// other first creates its lazy defaults, so both configs then share the same loader
        /// objects; the original stream source itself is not copied.
        /// </summary>
        void ICopyable.Copy(object other)
        {
            ModelRootConfig otherConfig = other as ModelRootConfig;
            ModelRootOwner = otherConfig.ModelRootOwner;
            ExportText = otherConfig.ExportText;
            TreatAllAsOfficial = otherConfig.TreatAllAsOfficial;
            LoadInitialData = otherConfig.LoadInitialData;
            OriginalListLoader = otherConfig.OriginalListLoader;
            ListLoader = otherConfig.ListLoader;
            ImportExportListLoader = otherConfig.ImportExportListLoader;
        }
    }
    /// <summary>
    /// Facilitates complex serialization options
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class PersistenceWrapper
    {
        /// <summary>
        /// The elements in this list
        /// </summary>
        [Serialize]
        public object[] Elements;
    }

    /// <summary>
    /// The abstract base for all model roots in an application.
    /// 
    /// The model root provides APIs for the following major operations:
    ///     1) Loading an observable list of object for a given type from whatever data sources the ModelRoot knows about
    ///     2) Exporting and importing individual objects of a given type
    /// </summary>
    public class ModelRoot : BaseOwnedObject
    {
        /// <summary>
        /// The configuration that every model root's default configuration is copied from
        /// </summary>
        public static ModelRootConfig GlobalConfig = new ModelRootConfig() { DataRoot = "Data" };
        /// <summary>
        /// Static, so it is shared by every model root and keyed only by list name: the first root
        /// to ask for a name creates that config, and later roots get the same object.
        /// </summary>
        private static Dictionary<string, ModelRootConfig> listConfigs = new Dictionary<string, ModelRootConfig>();
        private ModelRootConfig defaultConfig;
        public ModelRootConfig DefaultConfig
        {
            get
            {
                if (defaultConfig == null)
                {
                    // Cloned once on first read, so changes made to GlobalConfig afterwards do not
                    // reach this root.
                    defaultConfig = GlobalConfig.Clone(null) as ModelRootConfig;
                }
                return defaultConfig;
            }
            set
            {
                defaultConfig = value;
            }
        }
        public ModelRootConfig GetConfig(string listName)
        {
            ModelRootConfig config;
            // A missing entry is created from the overridable GetDefaultConfig and stored, so each
            // name's config is built once; Export and LoadObjectFromXml also call this with file
            // names, adding one entry per file.
            if (!listConfigs.TryGetValue(listName, out config))
            {
                config = listConfigs[listName] = GetDefaultConfig(listName);
            }
            return config;
        }
        /// <summary>
        /// Derived roots can override this to give particular lists their own settings; the base
        /// clones DefaultConfig for every name.
        /// </summary>
        protected virtual ModelRootConfig GetDefaultConfig(string listName)
        {
            return DefaultConfig.Clone(null) as ModelRootConfig;
        }
        /// <summary>
        /// Used to ensure proper load behavior on startup
        /// </summary>
        public static bool PreLoading { get; set; }
        /// <summary>
        /// One parsing-data object per list name for this root; FlushData empties it and Save walks
        /// it.
        /// </summary>
        private Dictionary<string, ICachedParsingData> cachedData = new Dictionary<string, ICachedParsingData>();

        #region IDataSource Members
        /// <summary>
        /// Lets Save and the untyped GetData work with cached lists without knowing their element
        /// type.
        /// </summary>
        private interface ICachedParsingData : IOwnedObject, INotifyPropertyChanged
        {
            IObservableList CachedList { get; }
            void SaveData(string fileName);
        }

        private class CachedParsingData<TElementType> : BaseOwnedObject<ModelRoot>, ICachedParsingData, INamedObject
        {
            /// <summary>
            /// Property metadata for CachedList, looked up once per element type and used by its
            /// getter and setter.
            /// </summary>
            public static PropertyUpdatePropertyData CachedListProperty =
                PropertyUpdateData.GetPropertyUpdateData(typeof(CachedParsingData<TElementType>), "CachedList");

            public CachedParsingData(string name)
            {
                Name = name;
            }

            private string name;
            public string Name
            {
                get
                {
                    return name;
                }

                set
                {
                    this.UpdatePropertyValue<CachedParsingData<TElementType>, string>("Name", ref name, value);
                }
            }

            IObservableList ICachedParsingData.CachedList
            {
                get { return CachedList; }
            }

            private ObservableList<TElementType> _CachedList;
            [OwnedList, Lazy]
            public ObservableList<TElementType> CachedList
            {
                get
                {
                    return CachedListProperty.GetPropertyValue<ObservableList<TElementType>>(this, ref _CachedList);
                }
                set
                {
                    CachedListProperty.UpdatePropertyValue<ObservableList<TElementType>>(this, ref _CachedList, value);
                }
            }

            /// <summary>
            /// Builds the list in two passes: the official data first, then the custom data
            /// appended after it. Element types that are not IStoredModelObject get only the
            /// official pass. A null result from either pass adds nothing. IDataItem element types
            /// get an IndexedObservableList.
            /// </summary>
            protected ObservableList<TElementType> CreateCachedList()
            {
                ObservableList<TElementType> list = new ObservableList<TElementType>();
                if (typeof(IDataItem).IsAssignableFrom(typeof(TElementType)))
                {
                    list = new IndexedObservableList<TElementType>();
                }
                else
                {
                    list = new ObservableList<TElementType>();
                }

                IEnumerable<TElementType> results = DeserializeList(true);
                if (results != null)
                {
                    list.AddRange(results);
                }

                if (typeof(IStoredModelObject).IsAssignableFrom(typeof(TElementType)))
                {
                    foreach (TElementType element in list)
                    {
                        IStoredModelObject stored = (IStoredModelObject)element;
                        // The marking happens before the custom pass, so only elements from the
                        // official source carry the flag that SaveData uses to leave them out.
                        stored.IsOfficial = true;
                    }

                    IEnumerable<TElementType> customResults = DeserializeList(false);
                    if (customResults != null)
                    {
                        list.AddRange(customResults);
                    }
                }

                return list;
            }

            private IEnumerable<TElementType> DeserializeList(bool useOfficial)
            {
                // With LoadInitialData off, each pass yields an empty array, so the list starts
                // empty.
                if (!Owner.GetConfig(Name).LoadInitialData)
                {
                    return new TElementType[0];
                }

                // The config is looked up by this list's name, so the loader and flags are the
                // ones for this list, not the root's default.
                return Owner.GetConfig(Name).ListLoader.DeserializeList<TElementType>
                   (Owner, Owner.GetConfig(Name).ListLoader, Name, useOfficial, SerializationMode.HandleHeader);
            }

            public void SaveData(string fileName)
            {
                IEnumerable toSave = CachedList;
                // With default settings, a list of 3 official and 2 custom elements writes only
                // the 2 custom ones; with TreatAllAsOfficial set or LoadInitialData off, all 5 are
                // written. Element types that are not IStoredModelObject write nothing under the
                // default settings.
                if (!Owner.GetConfig(Name).TreatAllAsOfficial && Owner.GetConfig(Name).LoadInitialData)
                {
                    //only save everything not official - we never load the custom data with the official so we don't need to modify the official data on a save
                    if (!typeof(IStoredModelObject).IsAssignableFrom(typeof(TElementType)))
                    {
                        return;
                    }
                    toSave = toSave.OfType<IStoredModelObject>().Where(o => !o.IsOfficial);
                }
                // The file name is the list name that Save passes in.
                DataSerializer.Serialize(Owner, Owner.GetConfig(Name).ListLoader, fileName, Owner.GetConfig(Name).TreatAllAsOfficial, toSave);
            }
        }

        public ModelRoot()
        {
        }

        public virtual void Save()
        {
            // Iterates a snapshot, so cache entries added while serializing do not disturb the
            // loop; each list is saved under its list name.
            foreach (var data in cachedData.ToArray())
            {
                data.Value.SaveData(data.Key);
            }
        }

        private CachedParsingData<TElementType> GetParsingData<TElementType>()
        {
            // The list name defaults to the element type's short name, without its namespace.
            return GetParsingData<TElementType>(typeof(TElementType).Name);
        }

        private CachedParsingData<TElementType> GetParsingData<TElementType>(string name)
        {
            return GetParsingData(name, typeof(TElementType)) as CachedParsingData<TElementType>;
        }

        private ICachedParsingData GetParsingData(string name, Type elementType)
        {
            ICachedParsingData parsingData;
            // Entries are created on first request. A name is bound to the element type of its
            // first request; asking for the same name with another type makes the typed overloads
            // return null.
            if (!cachedData.TryGetValue(name, out parsingData))
            {
                parsingData = cachedData[name] = Activator.CreateInstance(
                typeof(CachedParsingData<>).MakeGenericType(elementType), name) as ICachedParsingData;
                // The owner is needed before any load, since loading and saving read the list's
                // config through it.
                parsingData.Owner = this;
            }
            return parsingData;
        }
        /// <summary>
        /// Gets all cached or loaded data for the given type, using the type name as the list name.
        /// </summary>
        public ObservableList<TElementType> GetData<TElementType>()
        {
            return GetData<TElementType>(typeof(TElementType).Name);
        }

        public ObservableList<TElementType> GetData<TElementType>(string name)
        {
            return GetParsingData<TElementType>(name).CachedList;
        }

        /// <summary>
        /// This is a convenient way to get an observable list of all elements of the given type
        /// </summary>
        public IObservableList GetData(string name, Type elementType)
        {
            // The untyped counterpart for callers that know the element type only at run time; it
            // shares the per-name cache of the generic overloads.
            return GetParsingData(name, elementType).CachedList;
        }

        /// <summary>
        /// Exports the object as XML using the database type name as the default
        /// </summary>
        public bool Export<TTargetType>(TTargetType toexport, string filename)
            where TTargetType : IStoredModelObject
        {
            // Null only when the type's name is already cached with a different element type.
            CachedParsingData<TTargetType> data = GetParsingData<TTargetType>();
            if (data == null)
            {
                return false;
            }
            // The session uses the import/export loader of a config keyed by the file name, with
            // text output forced on; true is returned once the session returns.
            DataSerializer.ExecuteSerializationSession(this, GetConfig(filename).ImportExportListLoader, filename, false, SerializationMode.ExportAll,
                () =>
                {
                    DataSerializer.CurrentContext.UseText = true;
                    DataSerializer.Serialize(DataSerializer.CurrentContext, toexport, null, typeof(TTargetType));
                });
            return true;
        }

        /// <summary>
        /// Reads an exported object from the source file. The result is not an observable object and is instead a slower static-type read
        /// </summary>
        public TTargetType LoadObjectFromXml<TTargetType>(string filename) where TTargetType : class, IStoredModelObject
        {
            CachedParsingData<TTargetType> data;
            // Starts as null and stays null when the deserialized object is not a TTargetType.
            TTargetType result = default(TTargetType);
            data = GetParsingData<TTargetType>();
            if (data == null)
            {
                return default(TTargetType);
            }
            DataSerializer.ExecuteSerializationSession(this, GetConfig(filename).ImportExportListLoader, filename, false, SerializationMode.ExportAll, () =>
            {
                DataSerializer.CurrentContext.UseText = true;
                XPathNavigator nav = DataSerializer.OpenForDeserialization(DataSerializer.CurrentContext.ListLoader.LoadDocument(filename));
                result = DataSerializer.DeserializeObject(nav, null, null, typeof(TTargetType)) as TTargetType;
            });
            return result;
        }

        public TTargetType Import<TTargetType>(string filename) where TTargetType : class, IStoredModelObject, IDataItem, INamedObject
        {
            TTargetType imported = LoadObjectFromXml<TTargetType>(filename);
            if (imported != null)
            {
                CachedParsingData<TTargetType> data = GetParsingData<TTargetType>();
                if (data != null)
                {
                    // A conflict exists only when an element in the cached list has the same ID as
                    // the imported one.
                    TTargetType existing = data.CachedList.FindByID(imported.ID);
                    // Starts as false, so an import with no ID conflict skips the prompt and is
                    // simply added.
                    bool? result = false;
                    if (existing != null)
                    {
                        result = PromptPopupView.ShowPrompt(string.Format("{0} Import Conflict", typeof(TTargetType).Name), string.Format("The {2} you are trying to import named \"{0}\" has the same ID as \"{1}\".", imported.Name, existing.Name, typeof(TTargetType).Name.ToLower()),
                            string.Format("Import as new custom {0}", typeof(TTargetType).Name.ToLower()), string.Format("Update existing {0}", typeof(TTargetType).Name.ToLower()), "Cancel");
                    }

                    // A null answer cancels: nothing is added and null is returned.
                    if (result == null)
                    {
                        return default(TTargetType);
                    }
                    // False replaces the existing element with the imported one, which keeps the
                    // shared ID.
                    if (result == false)
                    {
                        if (existing != null)
                        {
                            data.CachedList.Remove(existing);
                        }
                        data.CachedList.Add(imported);
                    }
                    // True keeps both: the imported object gets a new GUID string as its ID before
                    // it is added.
                    if (result == true)
                    {
                        Guid guid = Guid.NewGuid();
                        imported.ID = guid.ToString();
                        data.CachedList.Add(imported);
                    }
                }
            }
            // When the cache for this type name is bound to another element type, the object is
            // returned without being added.
            return imported;
        }

        public static Stopwatch FileReadStopwatch = new Stopwatch();

        /// <summary>
        /// All model roots will override to make sure that those types are available to the application when it uses XmlSerializer
        /// </summary>
        public virtual IList<Type> GetKnownTypes()
        {
            // The base root adds no types to the union built by ModelRoots.GetAllKnownTypes.
            return new List<Type>();
        }

        public void FlushData()
        {
            // The next GetData creates new parsing data and loads again; lists handed out earlier
            // are no longer the cached ones.
            cachedData.Clear();
        }

        #endregion
        #region IDataItemOwner Members

        public void LoadBody(object owner)
        {
            // owner must be an IIndexable. The body is read for the owning root, and the root's
            // IsOfficial flag selects whether the official or the custom data set is read; a root
            // that is not an IStoredModelObject reads the official set.
            IIndexable indexable = owner as IIndexable;
            IIndexable rootOwner = indexable.OwningIndexable;
            bool useOfficial = true;
            IStoredModelObject stored = rootOwner as IStoredModelObject;
            if (stored != null)
            {
                useOfficial = stored.IsOfficial;
            }
            // The flag is set before the read, so body properties read during it do not load
            // again, and a missing body file is not looked for again.
            if (rootOwner != null && !rootOwner.IsBodyLoaded)
            {
                string name = rootOwner.GetType().Name;
                // With initial data off, the root stays flagged as not loaded, so a later call
                // checks again.
                if (!GetConfig(name).LoadInitialData)
                {
                    return;
                }
                DataSerializer.ExecuteSerializationSession(this, GetConfig(name).ListLoader, name, useOfficial, SerializationMode.HandleHeader, () =>
                {
                    rootOwner.IsBodyLoaded = true;
                    DataSerializer.CurrentContext.CurrentIndexable = rootOwner;
                    IDataItem dataItem = rootOwner as IDataItem;
                    // The document path is the session's stream name joined with the item ID; a
                    // stream named Weapon and ID abc give Weapon/abc with the platform separator.
                    XPathNavigator nav = DataSerializer.CurrentContext.ListLoader.LoadDocument(Path.Combine(DataSerializer.CurrentContext.StreamName, dataItem.ID));
                    // A missing document leaves the root flagged as loaded, with no body read.
                    if (nav != null)
                    {
                        DataSerializer.DeserializeObject(DataSerializer.OpenForDeserialization(nav), rootOwner, null, null);
                    }
                });
                return;
            }
            // Reached when there is no owning indexable or its body is already loaded; then only
            // the object passed in is flagged.
            indexable.IsBodyLoaded = true;
        }
        #endregion
    }
}
