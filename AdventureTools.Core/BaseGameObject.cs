/*
 * Abstract base for game objects under a model root, holding shared serialized state: a
 * source-book reference, level, experience, a collection of attack bonuses and a primary-role
 * reference. Most of these are lazy properties read and written through static property-data
 * objects, with Create methods beside them giving starting values. Being official decides whether
 * a source book exists and whether a compendium link is produced. Subclasses supply the compendium
 * page name and the starting role.
 */
using System;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
    public abstract class BaseGameObject<TModelRootType> : BaseUserDataObject<TModelRootType>, IBaseGameObject
        where TModelRootType : ModelRoot, new()
    {
        public static PropertyUpdatePropertyData SourceBookProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BaseGameObject<TModelRootType>), "SourceBook");

        private ObjectReference<SourceBook> _SourceBook;
        [OwnedObject, Serialize(Modes = SerializationMode.File), Lazy()]
        public ObjectReference<SourceBook> SourceBook
        {
            get { return SourceBookProperty.GetPropertyValue(this, ref _SourceBook); }
            set { SourceBookProperty.UpdatePropertyValue(this, ref _SourceBook, value); }
        }
        /// <summary>
        /// Unofficial objects get null here, so SourceBook may be null and readers such as
        /// SourceBookName check for it.
        /// </summary>
        protected ObjectReference<SourceBook> CreateSourceBook()
        {
            return IsOfficial ? new ObjectReference<SourceBook>() : null;
        }

        public string SourceBookName
        {
            // Empty unless the object is official and its reference resolves to a book; a null at
            // any step gives the empty string.
            get { return IsOfficial && SourceBook != null && SourceBook.ReferencedObject != null ? SourceBook.ReferencedObject.Name : string.Empty; }
        }

        public override void OnIsOfficialChanged()
        {
            // Going unofficial clears the referenced ID but keeps the reference object, so the
            // book no longer resolves while SourceBook itself stays non-null.
            if (!IsOfficial && SourceBook != null)
                SourceBook.ReferencedID = null;
        }

        private int _Level;
        [Serialize(Modes = SerializationMode.File)]
        public int Level
        {
            get { return LevelProperty.GetPropertyValue(this, ref _Level); }
            set { LevelProperty.UpdatePropertyValue(this, ref _Level, value); }
        }
        public static PropertyUpdatePropertyData LevelProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BaseGameObject<TModelRootType>), "Level");


        private CalculatedNumber _Experience;
        [Serialize(Modes = SerializationMode.File), OwnedObject, DependentProperty("ExperienceAmount"), Lazy(), NameObject]
        public CalculatedNumber Experience
        {
            get { return ExperienceProperty.GetPropertyValue(this, ref _Experience); }
            set { ExperienceProperty.UpdatePropertyValue(this, ref _Experience, value); }
        }

        public int? ExperienceAmount
        {
            // Casting the nullable double to int? drops the fraction toward zero, e.g. 1250.7
            // becomes 1250; a null value stays null.
            get { return (int?)Experience.CalculatedValue; }
        }

        private CalculatedNumberCollection _AttackBonuses;
        [Serialize(Modes = SerializationMode.Clipboard, Order = -8), BodyProperty, OwnedObject, Lazy()]
        public CalculatedNumberCollection AttackBonuses
        {
            get { return AttackBonusesProperty.GetPropertyValue(this, ref _AttackBonuses); }
            set { AttackBonusesProperty.UpdatePropertyValue(this, ref _AttackBonuses, value); }
        }

        [Serialize(Modes = SerializationMode.Internal_Input | SerializationMode.Internal_Output)]
        public string CompendiumUrl
        {
            // Null for unofficial objects; otherwise formatted from the subclass's page name and
            // this object's ID, and serialized only in internal modes.
            get { return IsOfficial ? string.Format("http://compendium.example/compendium/{0}.aspx?id={1}", CompendiumPageName, ID) : null; }
        }

        protected abstract string CompendiumPageName { get; }

        private IObjectReference<PrimaryRole> _Role;
        [Serialize(Modes = SerializationMode.File), OwnedObject, Lazy()]
        [ListenForPropertyChanged("ReferencedObject")]

        public IObjectReference<PrimaryRole> Role
        {
            get { return RoleProperty.GetPropertyValue(this, ref _Role); }
            set { RoleProperty.UpdatePropertyValue(this, ref _Role, value); }
        }

        /// <summary>
        /// Another role is picked in place on the reference; the numbers that follow Role hear of it here.
        /// </summary>
        void Role_ReferencedObjectChanged()
        {
            RoleProperty.InvalidateProperty(this);
        }

        /// <summary>
        /// Subclasses supply the starting Role reference.
        /// </summary>
        public abstract IObjectReference<PrimaryRole> CreateRole();
        public static PropertyUpdatePropertyData AttackBonusesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BaseGameObject<TModelRootType>), "AttackBonuses");
        public static PropertyUpdatePropertyData ExperienceProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BaseGameObject<TModelRootType>), "Experience");
        public static PropertyUpdatePropertyData RoleProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BaseGameObject<TModelRootType>), "Role");


        /// <summary>
        /// Only the base copy runs; none of the properties declared in this class are copied by
        /// this override.
        /// </summary>
        public override void Copy(object other)
        {
            base.Copy(other);
        }
    }
}
