/*
 * Defines SkillNumber, a calculated number that also carries a trained flag, and CoreData, the
 * model root for shared reference data. CoreData adds its own types to the base list of known
 * types and exposes one typed list per kind of data, each fetched through GetData. The experience
 * and damage tables are different: each is kept as the only item in its own list and is created
 * and added on first read, so callers always get an instance back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using System.Runtime.Serialization;
using AlviVik.XAMLUtilities;
using System.Xml.XPath;

namespace AdventureTools.Core
{
	/// <summary>
	/// The contract namespace is set explicitly, so serialized SkillNumber data uses that namespace
	/// instead of one derived from this assembly's CLR namespace.
	/// </summary>
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/AdventureTools.Monsters")]
	public class SkillNumber : CalculatedNumber
	{
		bool trained;

		/// <summary>
		/// Writes go through UpdatePropertyValue, and the attribute names CalculatedValue as the
		/// property this flag bears on.
		/// </summary>
		[DependentProperty("CalculatedValue")]
		[Serialize]
		public bool Trained
		{
			get
			{
				return trained;
			}
			set
			{
				UpdatePropertyValue("Trained", ref trained, value);
			}
		}

		/// <summary>
		/// The base part is copied first and then the flag; other must be a SkillNumber, or the
		/// cast yields null and reading Trained throws.
		/// </summary>
		public override void Copy(object other)
		{
			base.Copy(other);
			var otherSkillNumber = other as SkillNumber;
			Trained = otherSkillNumber.Trained;
		}
	}

	public class CoreData : ModelRoot
	{
		/// <summary>
		/// Each type the model can hold is appended to the list that the base class supplies; a
		/// type stored under this root must appear here or in the base list.
		/// </summary>
		public override IList<Type> GetKnownTypes()
		{
			IList<Type> ret = base.GetKnownTypes();
			ret.Add(typeof(Language));
			ret.Add(typeof(CreatureSize));
			ret.Add(typeof(Item));
			ret.Add(typeof(SourceBook));
			ret.Add(typeof(Alignment));
            ret.Add(typeof(Keyword));
            ret.Add(typeof(Speed));
            ret.Add(typeof(ExperienceTable));
            ret.Add(typeof(DamageTable));
            ret.Add(typeof(DamageValue));
            ret.Add(typeof(PrimaryRole));
            ret.Add(typeof(DamageConstantDefinition));
            ret.Add(typeof(AverageDamageDefinition));
            ret.Add(typeof(DifficultyClassDefinition));
            ret.Add(typeof(AttackBonusDefinition));
            ret.Add(typeof(AttackNumberDefinition));
            ret.Add(typeof(SkillCheck));
            ret.Add(typeof(DifficultyClass));
            ret.Add(typeof(GroupRole));
            ret.Add(typeof(SimpleAdjustableNumber));
            ret.Add(typeof(AddNumberBonus));
            ret.Add(typeof(PercentageNumberBonus));
            ret.Add(typeof(ZeroNumberBonus));
            ret.Add(typeof(AbilityScoreNumber));
            ret.Add(typeof(SkillNumber));
			return ret;
		}

        public ObservableList<Keyword> Keywords
        {
            get
            {
                return GetData<Keyword>();
            }
        }
        
        public ObservableList<Speed> Speeds
        {
            get
            {
                return GetData<Speed>();
            }
        }

        public ObservableList<Language> Languages
		{
			get
			{
				return GetData<Language>();
			}
		}

		public ObservableList<CreatureSize> CreatureSizes
		{
			get
			{
				return GetData<CreatureSize>();
			}
		}

		public ObservableList<Item> Items
		{
			get
			{
				return GetData<Item>();
			}
		}

		public ObservableList<SourceBook> SourceBooks
		{
			get
			{
				return GetData<SourceBook>();
			}
		}

		public ObservableList<Alignment> Alignments
		{
			get
			{
				return GetData<Alignment>();
			}
		}

        /// <summary>
        /// The cast uses as, so this is null if GetData returns a list for this type that is not an
        /// IndexedObservableList.
        /// </summary>
        public IndexedObservableList<CalculatedNumberDefinition> CalculatedNumberDefinitions
        {
            get
            {
                return GetData<CalculatedNumberDefinition>() as IndexedObservableList<CalculatedNumberDefinition>;
            }
        }

        /// <summary>
        /// SingleOrDefault throws if the list ever holds more than one table; when it is empty, a
        /// new table is added and returned, so later reads find that same instance.
        /// </summary>
        public ExperienceTable ExperienceTable
        {
            get
            {
                ExperienceTable ret = GetData<ExperienceTable>().SingleOrDefault();
                if(ret == null)
                {
                    GetData<ExperienceTable>().Add(ret = new ExperienceTable());
                }
                return ret;
            }
        }
        /// <summary>
        /// Uses the same single-instance, create-on-first-read pattern as ExperienceTable.
        /// </summary>
        public DamageTable DamageTable
        {
            get
            {
                DamageTable ret = GetData<DamageTable>().SingleOrDefault();
                if (ret == null)
                {
                    GetData<DamageTable>().Add(ret = new DamageTable());
                }
                return ret;
            }
        }

        public ObservableList<GroupRole> GroupRoles
        {
            get
            {
                return GetData<GroupRole>();
            }
        }

        public ObservableList<PrimaryRole> PrimaryRoles
        {
            get
            {
                return GetData<PrimaryRole>();
            }
        }
    }
}
