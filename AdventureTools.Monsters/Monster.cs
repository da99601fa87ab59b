/*
 * Models a monster: its stat numbers, descriptive text, lists of items, languages, senses,
 * keywords, speeds and susceptibilities, and derived "Combined" views of those values. Every
 * stored property reads and writes through a static PropertyUpdatePropertyData looked up by name
 * in the static constructor, passing its private backing field by ref. Each list marked
 * ListenForCollectionChanged has a same-named handler that refills its Combined list in place from
 * the source, pairing keywords, languages, items and senses with a colour. Single-value Combined
 * properties hand back their source, which names them in a DependentProperty attribute. BodyPowers
 * loads the body through ModelRoots before returning Powers.
 */
using AdventureTools.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
	/// <summary>
	/// The ModelRoot attribute ties Monster to MonsterData, the same type the base class is closed
	/// over and whose ModelRoots instance BodyPowers uses to load the body.
	/// </summary>
	[ModelRoot(typeof(MonsterData))]
	public class Monster : BaseGameObject<MonsterData>, IHavePowers
	{
		/// <summary>
		/// Looks up the update data for every property by type and name before any instance exists.
		/// The name strings must match the property names exactly, so renaming a property means
		/// changing its string here too. Adding a property means adding both the public static
		/// field and its lookup line here; a field left out stays null and the accessors that use
		/// it throw.
		/// </summary>
		static Monster()
		{
			SizeProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Size");
			OriginProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Origin");
			TypeProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Type");
			IsLeaderProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "IsLeader");
			GroupRoleProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "GroupRole");
			ItemsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Items");
			LanguagesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Languages");
			AlignmentProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Alignment");
			SensesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Senses");
			RegenerationProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Regeneration");
			BackgroundProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Background");
			TacticsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Tactics");
			DescriptionProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Description");
			LoreProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Lore");
			KeywordsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Keywords");
			PowersProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Powers");
			InitiativeProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Initiative");
			HitPointsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "HitPoints");
			ActionPointsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "ActionPoints");
			BloodiedProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Bloodied");
			DefensesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Defenses");
			AbilityScoresProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "AbilityScores");
			LandSpeedProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "LandSpeed");
			SpeedsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Speeds");
			SavingThrowsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "SavingThrows");
			WeaknessesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Weaknesses");
			ImmunitiesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Immunities");
			ResistancesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Resistances");
			SkillsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "Skills");
			GroupRoleNameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "GroupRoleName");
			CombinedKeywordsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "CombinedKeywords");
			CombinedLanguagesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "CombinedLanguages");
			CombinedItemsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "CombinedItems");
			CombinedSensesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "CombinedSenses");
			CombinedWeaknessesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "CombinedWeaknesses");
			CombinedResistancesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "CombinedResistances");
			CombinedImmunitiesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "CombinedImmunities");
			CombinedSpeedsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "CombinedSpeeds");
			CombinedRegenerationProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "CombinedRegeneration");
			CombinedSizeProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "CombinedSize");
			CombinedOriginProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "CombinedOrigin");
			CombinedIsLeaderProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "CombinedIsLeader");
			CombinedAlignmentProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "CombinedAlignment");
			TemplateApplicationsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Monster), "TemplateApplications");

			// Registers CompendiumUrl as a property dependent on the inherited ID for Monster, in
			// the same DependentProperty form used on the instance properties below, so a change
			// of ID is tied to the URL built from CompendiumPageName.
			BaseUserDataObject<MonsterData>.IDProperty.AddPropertyStores(typeof(Monster),
				new PropertyStorageAttribute[] { new DependentPropertyAttribute("CompendiumUrl") });
		}

		public Monster()
		{
		}

		/// <summary>
		/// Builds a CalculatedNumber whose Definition is the CoreData definition named
		/// "Experience". It reads ModelRoots&lt;CoreData&gt;.Instance, so CoreData must already be
		/// available when it runs.
		/// </summary>
		private CalculatedNumber CreateExperience()
		{
			var def = ModelRoots<CoreData>.Instance.CalculatedNumberDefinitions.FindByName("Experience");
			return new CalculatedNumber() { Definition = def };
		}

		/// <summary>
		/// Size is an owned, lazily created reference. Its DependentProperty attribute names
		/// CombinedSize, which simply returns Size.
		/// </summary>
		[Serialize(Modes=(SerializationMode.AllowRead))]
		[OwnedObject]
		[DependentProperty("CombinedSize")]
		[Lazy]
		public ObjectReference<CreatureSize> Size
		{
			get => SizeProperty.GetPropertyValue(this, ref _Size);
			set => SizeProperty.UpdatePropertyValue(this, ref _Size, value);
		}
		private ObjectReference<CreatureSize> _Size;
		public static PropertyUpdatePropertyData SizeProperty;

		[Serialize(Modes=(SerializationMode.AllowRead))]
		[OwnedObject]
		[DependentProperty("CombinedOrigin")]
		[Lazy]
		public ObjectReference<MonsterOrigin> Origin
		{
			get => OriginProperty.GetPropertyValue(this, ref _Origin);
			set => OriginProperty.UpdatePropertyValue(this, ref _Origin, value);
		}
		private ObjectReference<MonsterOrigin> _Origin;
		public static PropertyUpdatePropertyData OriginProperty;

		/// <summary>
		/// Type carries no DependentProperty attribute, so it has no Combined counterpart.
		/// </summary>
		[Serialize(Modes=(SerializationMode.AllowRead))]
		[OwnedObject]
		[Lazy]
		public ObjectReference<MonsterType> Type
		{
			get => TypeProperty.GetPropertyValue(this, ref _Type);
			set => TypeProperty.UpdatePropertyValue(this, ref _Type, value);
		}
		private ObjectReference<MonsterType> _Type;
		public static PropertyUpdatePropertyData TypeProperty;

		/// <summary>
		/// IsLeader names CombinedIsLeader as dependent; that property gives back the same true or
		/// false value.
		/// </summary>
		[Serialize(Modes=(SerializationMode.AllowRead))]
		[DependentProperty("CombinedIsLeader")]
		public bool IsLeader
		{
			get => IsLeaderProperty.GetPropertyValue(this, ref _IsLeader);
			set => IsLeaderProperty.UpdatePropertyValue(this, ref _IsLeader, value);
		}
		private bool _IsLeader;
		public static PropertyUpdatePropertyData IsLeaderProperty;

		/// <summary>
		/// Every new monster's primary role starts as a MonsterRole reference with the fixed ID
		/// "99", exposed through the PrimaryRole interface the base class expects.
		/// </summary>
		public override IObjectReference<PrimaryRole> CreateRole()
		{
			return new ObjectReference<MonsterRole, PrimaryRole>() { ReferencedID = "99" };
		}

		/// <summary>
		/// GroupRole is owned, and GroupRoleName depends on it.
		/// ListenForPropertyChanged("ReferencedObject") matches the handler named
		/// GroupRole_ReferencedObjectChanged below, so picking a different role on the same
		/// reference still invalidates GroupRole.
		/// </summary>
		[Serialize(Modes=(SerializationMode.AllowRead))]
		[OwnedObject]
		[DependentProperty("GroupRoleName")]
		[ListenForPropertyChanged("ReferencedObject")]
		[Lazy]
		public ObjectReference<GroupRole> GroupRole
		{
			get => GroupRoleProperty.GetPropertyValue(this, ref _GroupRole);
			set => GroupRoleProperty.UpdatePropertyValue(this, ref _GroupRole, value);
		}
		private ObjectReference<GroupRole> _GroupRole;

		/// <summary>
		/// The secondary role is picked in place on its reference; the numbers that follow GroupRole hear of it here.
		/// </summary>
		void GroupRole_ReferencedObjectChanged()
		{
			// Invalidating GroupRole, not just raising a change for GroupRoleName, also reaches
			// everything registered as dependent on GroupRole.
			GroupRoleProperty.InvalidateProperty(this);
		}
		public static PropertyUpdatePropertyData GroupRoleProperty;

		/// <summary>
		/// Items is a body property, so it belongs to the part read by LoadBody. Its handler below
		/// takes its name from the property plus "_CollectionChanged", like every other list
		/// handler here.
		/// </summary>
		[Serialize(Modes=(SerializationMode.AllowWrite))]
		[ListenForCollectionChanged]
		[Lazy]
		[OwnedList]
		[BodyProperty]
		public ObservableList<ItemAndQuantity> Items
		{
			get => ItemsProperty.GetPropertyValue(this, ref _Items);
			set => ItemsProperty.UpdatePropertyValue(this, ref _Items, value);
		}
		private ObservableList<ItemAndQuantity> _Items;
		public static PropertyUpdatePropertyData ItemsProperty;
		/// <summary>
		/// Clears CombinedItems and refills it, so the same list object is kept and anything
		/// holding it sees the new contents. Example: with Items holding two entries, CombinedItems
		/// ends with two pairs, each with Colors.Black and one of the entries, in the same order.
		/// </summary>
		public void Items_CollectionChanged()
		{
			CombinedItems.Clear();
			CombinedItems.AddRange(CreateCombinedItems());
		}

		/// <summary>
		/// Languages holds references to shared Language objects and is not marked OwnedList,
		/// unlike Items and Senses.
		/// </summary>
		[Lazy]
		[BodyProperty]
		[ListenForCollectionChanged]
		[Serialize(Modes=(SerializationMode.AllowWrite))]
		public ObservableList<ObjectReference<Language>> Languages
		{
			get => LanguagesProperty.GetPropertyValue(this, ref _Languages);
			set => LanguagesProperty.UpdatePropertyValue(this, ref _Languages, value);
		}
		private ObservableList<ObjectReference<Language>> _Languages;
		public static PropertyUpdatePropertyData LanguagesProperty;
		/// <summary>
		/// Rebuilds CombinedLanguages in place from the current Languages, one Black pair per
		/// language.
		/// </summary>
		public void Languages_CollectionChanged()
		{
			CombinedLanguages.Clear();
			CombinedLanguages.AddRange(CreateCombinedLanguages());
		}

		/// <summary>
		/// Alignment uses Serialize with no Modes argument, unlike the other properties here.
		/// </summary>
		[Lazy]
		[OwnedObject]
		[Serialize()]
		[DependentProperty("CombinedAlignment")]
		public ObjectReference<Alignment> Alignment
		{
			get => AlignmentProperty.GetPropertyValue(this, ref _Alignment);
			set => AlignmentProperty.UpdatePropertyValue(this, ref _Alignment, value);
		}
		private ObjectReference<Alignment> _Alignment;
		public static PropertyUpdatePropertyData AlignmentProperty;

		/// <summary>
		/// Senses is an owned body list; its handler refills CombinedSenses in place whenever the
		/// list changes.
		/// </summary>
		[Lazy]
		[OwnedList]
		[BodyProperty]
		[Serialize(Modes=(SerializationMode.AllowWrite))]
		[ListenForCollectionChanged]
		public ObservableList<SenseReference> Senses
		{
			get => SensesProperty.GetPropertyValue(this, ref _Senses);
			set => SensesProperty.UpdatePropertyValue(this, ref _Senses, value);
		}
		private ObservableList<SenseReference> _Senses;
		public static PropertyUpdatePropertyData SensesProperty;
		/// <summary>
		/// Clears and refills CombinedSenses from CreateCombinedSenses; an empty Senses list leaves
		/// CombinedSenses empty but keeps the same list object.
		/// </summary>
		public void Senses_CollectionChanged()
		{
			CombinedSenses.Clear();
			CombinedSenses.AddRange(CreateCombinedSenses());
		}

		/// <summary>
		/// Regeneration is a detailed calculated number owned by the monster and read with the
		/// body. CombinedRegeneration depends on it.
		/// </summary>
		[Serialize(Modes=(SerializationMode.AllowWrite))]
		[BodyProperty]
		[Lazy]
		[OwnedObject]
		[NameObject]
		[DependentProperty("CombinedRegeneration")]
		public DetailedCalculatedNumber Regeneration
		{
			get => RegenerationProperty.GetPropertyValue(this, ref _Regeneration);
			set => RegenerationProperty.UpdatePropertyValue(this, ref _Regeneration, value);
		}
		private DetailedCalculatedNumber _Regeneration;
		public static PropertyUpdatePropertyData RegenerationProperty;

		/// <summary>
		/// Background, Tactics, Description and Lore are plain strings with no Lazy or BodyProperty
		/// attribute, so they are stored directly in the backing field with no lazy creation.
		/// </summary>
		[Serialize(Modes=(SerializationMode.AllowWrite))]
		public string Background
		{
			get => BackgroundProperty.GetPropertyValue(this, ref _Background);
			set => BackgroundProperty.UpdatePropertyValue(this, ref _Background, value);
		}
		private string _Background;
		public static PropertyUpdatePropertyData BackgroundProperty;

		[Serialize(Modes=(SerializationMode.AllowWrite))]
		public string Tactics
		{
			get => TacticsProperty.GetPropertyValue(this, ref _Tactics);
			set => TacticsProperty.UpdatePropertyValue(this, ref _Tactics, value);
		}
		private string _Tactics;
		public static PropertyUpdatePropertyData TacticsProperty;

		[Serialize(Modes=(SerializationMode.AllowWrite))]
		public string Description
		{
			get => DescriptionProperty.GetPropertyValue(this, ref _Description);
			set => DescriptionProperty.UpdatePropertyValue(this, ref _Description, value);
		}
		private string _Description;
		public static PropertyUpdatePropertyData DescriptionProperty;

		[Serialize(Modes=(SerializationMode.AllowWrite))]
		public string Lore
		{
			get => LoreProperty.GetPropertyValue(this, ref _Lore);
			set => LoreProperty.UpdatePropertyValue(this, ref _Lore, value);
		}
		private string _Lore;
		public static PropertyUpdatePropertyData LoreProperty;

		/// <summary>
		/// Keywords is an owned list of MonsterKeyword references that is also exposed as plain
		/// Keyword references; the explicit IHavePowers.Keywords at the end of the class casts it.
		/// </summary>
		[ListenForCollectionChanged]
		[Lazy]
		[OwnedList]
		[Serialize(Modes=(SerializationMode.AllowRead))]
		public ObservableList<ObjectReference<MonsterKeyword, Keyword>> Keywords
		{
			get => KeywordsProperty.GetPropertyValue(this, ref _Keywords);
			set => KeywordsProperty.UpdatePropertyValue(this, ref _Keywords, value);
		}
		private ObservableList<ObjectReference<MonsterKeyword, Keyword>> _Keywords;
		public static PropertyUpdatePropertyData KeywordsProperty;
		/// <summary>
		/// Rebuilds CombinedKeywords in place. Keywords are paired with Colors.White, while
		/// languages, items and senses use Colors.Black.
		/// </summary>
		public void Keywords_CollectionChanged()
		{
			CombinedKeywords.Clear();
			CombinedKeywords.AddRange(CreateCombinedKeywords());
		}

		/// <summary>
		/// Powers is lazy and owned but carries no BodyProperty attribute; callers that need the
		/// body loaded first use BodyPowers.
		/// </summary>
		[Lazy]
		[Serialize]
		[OwnedList]
		public ObservableList<MonsterComponent> Powers
		{
			get => PowersProperty.GetPropertyValue(this, ref _Powers);
			set => PowersProperty.UpdatePropertyValue(this, ref _Powers, value);
		}
		private ObservableList<MonsterComponent> _Powers;
		public static PropertyUpdatePropertyData PowersProperty;

		/// <summary>
		/// The powers once the monster's body is read.
		/// </summary>
		public ObservableList<MonsterComponent> BodyPowers
		{
			// Loads the body through the MonsterData model root only when IsBodyLoaded is false,
			// so repeated reads do not reload it. The list returned is the same Powers instance.
			get
			{
				if (!IsBodyLoaded)
					ModelRoots<MonsterData>.Instance.LoadBody(this);
				return Powers;
			}
		}

		/// <summary>
		/// Templates applied to this monster.
		/// </summary>
		[Lazy]
		public ObservableList<object> TemplateApplications
		{
			get => TemplateApplicationsProperty.GetPropertyValue(this, ref _TemplateApplications);
			set => TemplateApplicationsProperty.UpdatePropertyValue(this, ref _TemplateApplications, value);
		}
		private ObservableList<object> _TemplateApplications;
		public static PropertyUpdatePropertyData TemplateApplicationsProperty;

		/// <summary>
		/// Initiative, HitPoints, ActionPoints and Bloodied are owned calculated numbers marked
		/// DefinedCalculatedNumber and NameObject and read as body properties.
		/// </summary>
		[DefinedCalculatedNumber]
		[OwnedObject]
		[NameObject]
		[Serialize(Modes=(SerializationMode.AllowWrite))]
		[BodyProperty]
		public CalculatedNumber Initiative
		{
			get => InitiativeProperty.GetPropertyValue(this, ref _Initiative);
			set => InitiativeProperty.UpdatePropertyValue(this, ref _Initiative, value);
		}
		private CalculatedNumber _Initiative;
		public static PropertyUpdatePropertyData InitiativeProperty;

		[OwnedObject]
		[DefinedCalculatedNumber]
		[NameObject]
		[Serialize(Modes=(SerializationMode.AllowWrite))]
		[BodyProperty]
		public CalculatedNumber HitPoints
		{
			get => HitPointsProperty.GetPropertyValue(this, ref _HitPoints);
			set => HitPointsProperty.UpdatePropertyValue(this, ref _HitPoints, value);
		}
		private CalculatedNumber _HitPoints;
		public static PropertyUpdatePropertyData HitPointsProperty;

		[DefinedCalculatedNumber]
		[NameObject]
		[OwnedObject]
		[Serialize(Modes=(SerializationMode.AllowWrite))]
		[BodyProperty]
		public CalculatedNumber ActionPoints
		{
			get => ActionPointsProperty.GetPropertyValue(this, ref _ActionPoints);
			set => ActionPointsProperty.UpdatePropertyValue(this, ref _ActionPoints, value);
		}
		private CalculatedNumber _ActionPoints;
		public static PropertyUpdatePropertyData ActionPointsProperty;

		/// <summary>
		/// Bloodied has no Serialize attribute, unlike HitPoints, Initiative and ActionPoints.
		/// </summary>
		[OwnedObject]
		[DefinedCalculatedNumber]
		[NameObject]
		[BodyProperty]
		public CalculatedNumber Bloodied
		{
			get => BloodiedProperty.GetPropertyValue(this, ref _Bloodied);
			set => BloodiedProperty.UpdatePropertyValue(this, ref _Bloodied, value);
		}
		private CalculatedNumber _Bloodied;
		public static PropertyUpdatePropertyData BloodiedProperty;

		/// <summary>
		/// ArmorClass is an alias with the same underlying value as AC (0), so both names find the
		/// same entry in DefenseNameToID and compare equal.
		/// </summary>
		public enum DefenseName
		{
			AC,
			Fortitude,
			Reflex,
			Will,
			ArmorClass = AC
		}

		/// <summary>
		/// The values follow declaration order: Strength 0, Dexterity 1, Wisdom 2, Constitution 3,
		/// Intelligence 4, Charisma 5. Reordering the members changes these numbers.
		/// </summary>
		public enum AbilityName
		{
			Strength,
			Dexterity,
			Wisdom,
			Constitution,
			Intelligence,
			Charisma
		}

		static Dictionary<DefenseName, string> _DefenseNameToID;
		/// <summary>
		/// Built on first read through the setter. Setting it replaces the whole map, and setting
		/// null makes the next read rebuild the default.
		/// </summary>
		public static Dictionary<DefenseName, string> DefenseNameToID
		{
			get
			{
				if (_DefenseNameToID == null)
					DefenseNameToID = CreateDefenseNameToID();
				return _DefenseNameToID;
			}
			set
			{
				_DefenseNameToID = value;
			}
		}

		/// <summary>
		/// Maps each of the four distinct defense names to an ID string; ArmorClass needs no entry
		/// of its own because it shares AC's key.
		/// </summary>
		static Dictionary<DefenseName, string> CreateDefenseNameToID()
		{
			Dictionary<DefenseName, string> ret = new Dictionary<DefenseName, string>();
			ret[DefenseName.AC] = "DE5";
			ret[DefenseName.Fortitude] = "DE1";
			ret[DefenseName.Reflex] = "DE2";
			ret[DefenseName.Will] = "DE3";
			return ret;
		}

		/// <summary>
		/// The Order values rank AbilityScores (-10), Defenses (-9) and Skills (-7) against one
		/// another and against properties without an Order.
		/// </summary>
		[Serialize(Modes=(SerializationMode.AllowWrite), Order=-9)]
		[OwnedObject]
		[Lazy]
		[BodyProperty]
		public CalculatedNumberCollection Defenses
		{
			get => DefensesProperty.GetPropertyValue(this, ref _Defenses);
			set => DefensesProperty.UpdatePropertyValue(this, ref _Defenses, value);
		}
		private CalculatedNumberCollection _Defenses;
		public static PropertyUpdatePropertyData DefensesProperty;

		[Serialize(Modes=(SerializationMode.AllowWrite), Order=-10)]
		[Lazy]
		[OwnedObject]
		[BodyProperty]
		public CalculatedNumberCollection AbilityScores
		{
			get => AbilityScoresProperty.GetPropertyValue(this, ref _AbilityScores);
			set => AbilityScoresProperty.UpdatePropertyValue(this, ref _AbilityScores, value);
		}
		private CalculatedNumberCollection _AbilityScores;
		public static PropertyUpdatePropertyData AbilityScoresProperty;

		/// <summary>
		/// LandSpeed is a single owned speed kept apart from the Speeds list and not included in
		/// CombinedSpeeds.
		/// </summary>
		[OwnedObject]
		[Lazy]
		[Serialize(Modes=(SerializationMode.AllowWrite))]
		[BodyProperty]
		public CreatureSpeed LandSpeed
		{
			get => LandSpeedProperty.GetPropertyValue(this, ref _LandSpeed);
			set => LandSpeedProperty.UpdatePropertyValue(this, ref _LandSpeed, value);
		}
		private CreatureSpeed _LandSpeed;
		public static PropertyUpdatePropertyData LandSpeedProperty;

		/// <summary>
		/// Builds a CreatureSpeed for the CoreData speed named "Land", so CoreData must already be
		/// available when it runs.
		/// </summary>
		protected CreatureSpeed CreateLandSpeed()
		{
			return new CreatureSpeed(ModelRoots<CoreData>.Instance.Speeds.FindByName("Land"));
		}

		[ListenForCollectionChanged]
		[Serialize(Modes=(SerializationMode.AllowWrite))]
		[BodyProperty]
		[Lazy]
		[OwnedList]
		public ObservableList<CreatureSpeed> Speeds
		{
			get => SpeedsProperty.GetPropertyValue(this, ref _Speeds);
			set => SpeedsProperty.UpdatePropertyValue(this, ref _Speeds, value);
		}
		private ObservableList<CreatureSpeed> _Speeds;
		public static PropertyUpdatePropertyData SpeedsProperty;
		/// <summary>
		/// Rebuilds CombinedSpeeds in place as a plain copy of Speeds, with no colour pairing.
		/// </summary>
		public void Speeds_CollectionChanged()
		{
			CombinedSpeeds.Clear();
			CombinedSpeeds.AddRange(CreateCombinedSpeeds());
		}

		/// <summary>
		/// SavingThrows has no collection-changed listener and no Combined counterpart.
		/// </summary>
		[Serialize(Modes=(SerializationMode.AllowWrite))]
		[OwnedList]
		[Lazy]
		[BodyProperty]
		public ObservableList<MonsterSavingThrow> SavingThrows
		{
			get => SavingThrowsProperty.GetPropertyValue(this, ref _SavingThrows);
			set => SavingThrowsProperty.UpdatePropertyValue(this, ref _SavingThrows, value);
		}
		private ObservableList<MonsterSavingThrow> _SavingThrows;
		public static PropertyUpdatePropertyData SavingThrowsProperty;

		[Serialize(Modes=(SerializationMode.AllowWrite))]
		[BodyProperty]
		[ListenForCollectionChanged]
		[Lazy]
		[OwnedList]
		public ObservableList<CreatureSusceptibility<PowerKeyword>> Weaknesses
		{
			get => WeaknessesProperty.GetPropertyValue(this, ref _Weaknesses);
			set => WeaknessesProperty.UpdatePropertyValue(this, ref _Weaknesses, value);
		}
		private ObservableList<CreatureSusceptibility<PowerKeyword>> _Weaknesses;
		public static PropertyUpdatePropertyData WeaknessesProperty;
		/// <summary>
		/// Copies Weaknesses into CombinedWeaknesses as they are. The same susceptibility objects
		/// are shared, not cloned.
		/// </summary>
		public void Weaknesses_CollectionChanged()
		{
			CombinedWeaknesses.Clear();
			CombinedWeaknesses.AddRange(CreateCombinedWeaknesses());
		}

		/// <summary>
		/// Immunities is not marked OwnedList, unlike Weaknesses and Resistances, and holds keyword
		/// references rather than susceptibility objects.
		/// </summary>
		[ListenForCollectionChanged]
		[Lazy]
		[Serialize(Modes=(SerializationMode.AllowWrite))]
		[BodyProperty]
		public ObservableList<ObjectReference<PowerKeyword, Keyword>> Immunities
		{
			get => ImmunitiesProperty.GetPropertyValue(this, ref _Immunities);
			set => ImmunitiesProperty.UpdatePropertyValue(this, ref _Immunities, value);
		}
		private ObservableList<ObjectReference<PowerKeyword, Keyword>> _Immunities;
		public static PropertyUpdatePropertyData ImmunitiesProperty;
		/// <summary>
		/// Refills CombinedImmunities in place with the same references held in Immunities.
		/// </summary>
		public void Immunities_CollectionChanged()
		{
			CombinedImmunities.Clear();
			CombinedImmunities.AddRange(CreateCombinedImmunities());
		}

		[BodyProperty]
		[OwnedList]
		[ListenForCollectionChanged]
		[Lazy]
		[Serialize(Modes=(SerializationMode.AllowWrite))]
		public ObservableList<CreatureSusceptibility<PowerKeyword>> Resistances
		{
			get => ResistancesProperty.GetPropertyValue(this, ref _Resistances);
			set => ResistancesProperty.UpdatePropertyValue(this, ref _Resistances, value);
		}
		private ObservableList<CreatureSusceptibility<PowerKeyword>> _Resistances;
		public static PropertyUpdatePropertyData ResistancesProperty;
		/// <summary>
		/// Same in-place refill as for weaknesses, sharing the susceptibility objects between both
		/// lists.
		/// </summary>
		public void Resistances_CollectionChanged()
		{
			CombinedResistances.Clear();
			CombinedResistances.AddRange(CreateCombinedResistances());
		}

		[OwnedObject]
		[BodyProperty]
		[Lazy]
		[Serialize(Modes=(SerializationMode.AllowWrite), Order=-7)]
		public CalculatedNumberCollection Skills
		{
			get => SkillsProperty.GetPropertyValue(this, ref _Skills);
			set => SkillsProperty.UpdatePropertyValue(this, ref _Skills, value);
		}
		private CalculatedNumberCollection _Skills;
		public static PropertyUpdatePropertyData SkillsProperty;

		/// <summary>
		/// The extension used for saved monsters, overriding the base class value.
		/// </summary>
		public override string DefaultExtension
		{
			get
			{
				return ".monster";
			}
		}

		/// <summary>
		/// Reads the name through GroupRole's referenced object, so it needs both the reference and
		/// its target to be set. GroupRole names it as a dependent property.
		/// </summary>
		public string GroupRoleName
		{
			get
			{
				return GroupRole.ReferencedObject.Name;
			}
		}

		public static PropertyUpdatePropertyData GroupRoleNameProperty;

		/// <summary>
		/// Each Combined list is lazy, and its matching handler above clears and refills the
		/// existing instance.
		/// </summary>
		[Lazy]
		public ObservableList<Pair<Color, ObjectReference<MonsterKeyword, Keyword>>> CombinedKeywords
		{
			get => CombinedKeywordsProperty.GetPropertyValue(this, ref _CombinedKeywords);
			set => CombinedKeywordsProperty.UpdatePropertyValue(this, ref _CombinedKeywords, value);
		}

		private ObservableList<Pair<Color, ObjectReference<MonsterKeyword, Keyword>>> _CombinedKeywords;
		public static PropertyUpdatePropertyData CombinedKeywordsProperty;

		/// <summary>
		/// Builds a new list each call, pairing each keyword in order with Colors.White. For
		/// keywords A and B it returns (White, A), (White, B).
		/// </summary>
		private ObservableList<Pair<Color, ObjectReference<MonsterKeyword, Keyword>>> CreateCombinedKeywords()
		{
			var ret = new ObservableList<Pair<Color, ObjectReference<MonsterKeyword, Keyword>>>();
            ret.AddRange(Keywords.Select((kwd) => GeneralHelpers.CreatePair(Colors.White, kwd)));
			return ret;
		}

		[Lazy]
		public ObservableList<Pair<Color, ObjectReference<Language>>> CombinedLanguages
		{
			get => CombinedLanguagesProperty.GetPropertyValue(this, ref _CombinedLanguages);
			set => CombinedLanguagesProperty.UpdatePropertyValue(this, ref _CombinedLanguages, value);
		}

		private ObservableList<Pair<Color, ObjectReference<Language>>> _CombinedLanguages;
		public static PropertyUpdatePropertyData CombinedLanguagesProperty;

		/// <summary>
		/// Same pattern as CreateCombinedKeywords, but with Colors.Black; an empty Languages list
		/// gives an empty result.
		/// </summary>
		private ObservableList<Pair<Color, ObjectReference<Language>>> CreateCombinedLanguages()
		{
			var ret = new ObservableList<Pair<Color, ObjectReference<Language>>>();
            ret.AddRange(Languages.Select((language) => GeneralHelpers.CreatePair(Colors.Black, language)));
			return ret;
		}

		[Lazy]
		public ObservableList<Pair<Color, ItemAndQuantity>> CombinedItems
		{
			get => CombinedItemsProperty.GetPropertyValue(this, ref _CombinedItems);
			set => CombinedItemsProperty.UpdatePropertyValue(this, ref _CombinedItems, value);
		}

		private ObservableList<Pair<Color, ItemAndQuantity>> _CombinedItems;
		public static PropertyUpdatePropertyData CombinedItemsProperty;

		/// <summary>
		/// Pairs each item entry with Colors.Black, keeping the order of Items.
		/// </summary>
		private ObservableList<Pair<Color, ItemAndQuantity>> CreateCombinedItems()
		{
			var ret = new ObservableList<Pair<Color, ItemAndQuantity>>();
            ret.AddRange(Items.Select((item) => GeneralHelpers.CreatePair(Colors.Black, item)));
			return ret;
		}

		[Lazy]
		public ObservableList<Pair<Color, SenseReference>> CombinedSenses
		{
			get => CombinedSensesProperty.GetPropertyValue(this, ref _CombinedSenses);
			set => CombinedSensesProperty.UpdatePropertyValue(this, ref _CombinedSenses, value);
		}

		private ObservableList<Pair<Color, SenseReference>> _CombinedSenses;
		public static PropertyUpdatePropertyData CombinedSensesProperty;

		/// <summary>
		/// Public, unlike most of the other builders, so callers can get a fresh paired list
		/// without touching CombinedSenses.
		/// </summary>
		public ObservableList<Pair<Color, SenseReference>> CreateCombinedSenses()
		{
			var ret = new ObservableList<Pair<Color, SenseReference>>();
			ret.AddRange(Senses.Select((sense) => GeneralHelpers.CreatePair(Colors.Black, sense)));
			return ret;
		}

		[Lazy]
		public ObservableList<CreatureSusceptibility<PowerKeyword>> CombinedWeaknesses
		{
			get => CombinedWeaknessesProperty.GetPropertyValue(this, ref _CombinedWeaknesses);
			set => CombinedWeaknessesProperty.UpdatePropertyValue(this, ref _CombinedWeaknesses, value);
		}

		private ObservableList<CreatureSusceptibility<PowerKeyword>> _CombinedWeaknesses;
		public static PropertyUpdatePropertyData CombinedWeaknessesProperty;

		/// <summary>
		/// Returns a new list holding the same objects as Weaknesses, so later changes to
		/// Weaknesses do not reach it until the handler runs again.
		/// </summary>
		private ObservableList<CreatureSusceptibility<PowerKeyword>> CreateCombinedWeaknesses()
		{
			var ret = new ObservableList<CreatureSusceptibility<PowerKeyword>>();
            ret.AddRange(Weaknesses);
			return ret;
		}

		[Lazy]
		public ObservableList<CreatureSusceptibility<PowerKeyword>> CombinedResistances
		{
			get => CombinedResistancesProperty.GetPropertyValue(this, ref _CombinedResistances);
			set => CombinedResistancesProperty.UpdatePropertyValue(this, ref _CombinedResistances, value);
		}

		private ObservableList<CreatureSusceptibility<PowerKeyword>> _CombinedResistances;
		public static PropertyUpdatePropertyData CombinedResistancesProperty;

		/// <summary>
		/// Copy of Resistances with the same elements; the handler above puts these into
		/// CombinedResistances.
		/// </summary>
		private ObservableList<CreatureSusceptibility<PowerKeyword>> CreateCombinedResistances()
		{
			var ret = new ObservableList<CreatureSusceptibility<PowerKeyword>>();
            ret.AddRange(Resistances);
			return ret;
		}

		[Lazy]
		public ObservableList<ObjectReference<PowerKeyword, Keyword>> CombinedImmunities
		{
			get => CombinedImmunitiesProperty.GetPropertyValue(this, ref _CombinedImmunities);
			set => CombinedImmunitiesProperty.UpdatePropertyValue(this, ref _CombinedImmunities, value);
		}

		private ObservableList<ObjectReference<PowerKeyword, Keyword>> _CombinedImmunities;
		public static PropertyUpdatePropertyData CombinedImmunitiesProperty;

		/// <summary>
		/// Copy of Immunities; the references are shared, not duplicated.
		/// </summary>
		private ObservableList<ObjectReference<PowerKeyword, Keyword>> CreateCombinedImmunities()
		{
			var ret = new ObservableList<ObjectReference<PowerKeyword, Keyword>>();
            ret.AddRange(Immunities);
			return ret;
		}

		[Lazy]
		public ObservableList<CreatureSpeed> CombinedSpeeds
		{
			get => CombinedSpeedsProperty.GetPropertyValue(this, ref _CombinedSpeeds);
			set => CombinedSpeedsProperty.UpdatePropertyValue(this, ref _CombinedSpeeds, value);
		}

		private ObservableList<CreatureSpeed> _CombinedSpeeds;
		public static PropertyUpdatePropertyData CombinedSpeedsProperty;

		/// <summary>
		/// Public builder returning a new list with the same speed objects as Speeds.
		/// </summary>
		public ObservableList<CreatureSpeed> CreateCombinedSpeeds()
		{
			var ret = new ObservableList<CreatureSpeed>();
            ret.AddRange(Speeds);
			return ret;
		}

		/// <summary>
		/// Returns Regeneration directly; Regeneration's DependentProperty attribute raises the
		/// change, as for Size, Origin and IsLeader.
		/// </summary>
		public DetailedCalculatedNumber CombinedRegeneration
		{
			get
			{
				return Regeneration;
			}
		}

		public static PropertyUpdatePropertyData CombinedRegenerationProperty;

		/// <summary>
		/// Returns Size itself; Size's DependentProperty attribute names this property.
		/// </summary>
		public ObjectReference<CreatureSize> CombinedSize
		{
			get
			{
				return Size;
			}
		}

		public static PropertyUpdatePropertyData CombinedSizeProperty;

		/// <summary>
		/// Returns Origin itself; Origin names this property in its DependentProperty attribute.
		/// </summary>
		public ObjectReference<MonsterOrigin> CombinedOrigin
		{
			get
			{
				return Origin;
			}
		}

		public static PropertyUpdatePropertyData CombinedOriginProperty;

		/// <summary>
		/// Returns exactly the value of IsLeader: true when it is true, false otherwise.
		/// </summary>
		public bool CombinedIsLeader
		{
			get
			{
				if (IsLeader)
					return true;
				return false;
			}
		}

		public static PropertyUpdatePropertyData CombinedIsLeaderProperty;

		/// <summary>
		/// Returns Alignment directly; Alignment's DependentProperty attribute raises the change.
		/// </summary>
		public ObjectReference<Alignment> CombinedAlignment
		{
			get
			{
				return Alignment;
			}
		}

		public static PropertyUpdatePropertyData CombinedAlignmentProperty;

		/// <summary>
		/// The page name "monster" used by the base class for compendium lookups, alongside the ID
		/// registered in the static constructor.
		/// </summary>
		protected override string CompendiumPageName
		{
			get
			{
				return "monster";
			}
		}

		/// <summary>
		/// Explicit implementation, so it is only seen through IHavePowers. Cast is deferred and
		/// checks each element as it is enumerated, throwing InvalidCastException for any element
		/// that is not an IObjectReference&lt;Keyword&gt;.
		/// </summary>
		IEnumerable<IObjectReference<Keyword>> IHavePowers.Keywords
		{
			get
			{
				return Keywords.Cast<IObjectReference<Keyword>>();
			}
		}
	}
}
