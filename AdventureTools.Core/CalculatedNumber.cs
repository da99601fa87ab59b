/*
 * A number whose value comes from a definition object plus a list of bonuses, with a default bonus
 * that holds the user's own adjustment. Definition is found lazily in the shared core data by ID
 * or name and used only while it reports an owner for this number; otherwise a shared default
 * definition stands in. CalculatedValue, its setter and the formula all delegate to that
 * definition, and changes to the default bonus's DisplayValue or to the bonus list invalidate
 * CalculatedValue. Reset zeroes the default bonus, which is what SameAfterReset tests.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml.Serialization;
using System.Collections.Generic;
using AlviVik.XAMLUtilities;
using System.Linq;
using System.Windows.Documents;
using System.Collections.Specialized;

namespace AdventureTools.Core
{
    [DataSerializer(null, typeof(CalculatedNumberDataSerializer))]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/AdventureTools.Monsters")]
    [InvalidateOnPropertyChange(PropertyName = "CalculatedValue", Weak = true)]
    public class CalculatedNumber : BaseOwnedObject, INamedObject, ICopyable, IDataItem, ICanReset, INotifyPropertyChanged
    {
        public const string DefaultBonusID = "Ad hoc";

        public static PropertyUpdatePropertyData FormulaProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(CalculatedNumber), "Formula");

        private string name;
        [Serialize]
        public string Name
        {
            get
            {
                // Falls back to the definition's name only when a definition is already stored and
                // no own name is set; checking the field keeps the Definition lookup, which reads
                // Name, from recursing back here.
                return definition != null && string.IsNullOrEmpty(name) ? Definition.Name : name;
            }
            set
            {
                UpdatePropertyValue("Name", ref name, value);
            }
        }

        private string id;
        [Serialize]
        public string ID
        {
            get { return id; }
            set { UpdatePropertyValue("ID", ref id, value); }
        }

        public IHaveLevel RootOwner
        {
            get { return OwnershipHelpers.GetOwner<IHaveLevel>(this); }
        }

        public static CalculatedNumberDefinition DefaultDefinition = new DefaultCalculatedNumberDefinition();
        private CalculatedNumberDefinition definition;

        public IEnumerable<Block> Formula
        {
            get
            {
                return Definition.GetFormulaBlock(this);
            }
        }

        [CallOnChangedMethod(), DependentProperty("Formula")]
        public CalculatedNumberDefinition Definition
        {
            get
            {
                // A stored definition counts only while it reports an owner for this number; the
                // base GetOwner returns number.Owner, so an unowned number gets DefaultDefinition
                // while the stored one is kept.
                if (definition != null)
                    if (definition.GetOwner(this) != null)
                        return definition;
                    else
                        return DefaultDefinition;

                var coreData = ModelRoots<CoreData>.Instance;

                if (coreData != null)
                {
                    // Looked up by ID, or by Name when ID is null, and cached through the setter
                    // only when found and owned, so an unowned number repeats the lookup on every
                    // read.
                    var foundDefinition = coreData.CalculatedNumberDefinitions.FindByID(ID ?? Name);

                    if (foundDefinition != null && foundDefinition.GetOwner(this) != null)
                    {
                        foundDefinition.AttachToOwner(this);
                        Definition = foundDefinition;
                    }
                }

                return definition ?? DefaultDefinition;
            }
            set
            {
                UpdatePropertyValue("Definition", ref definition, value);
            }
        }

        protected virtual void OnDefinitionChanged() { }

        protected override void AttachToOwner()
        {
            // The shared default definition is never attached or detached, since one instance
            // stands in for many numbers.
            if (Definition != DefaultDefinition)
                Definition.AttachToOwner(this);
        }

        protected override void DetachFromOwner(object oldOwner)
        {
            if(Definition != DefaultDefinition)
                Definition.DetachFromOwner(this, oldOwner as IOwnedObject);
        }

        public double? PureCalculatedValue
        {
            get
            {
                double? value = null;

                if (Definition != null)
                    value = Definition.Calculate(this);

                return value;
            }
        }

        public static PropertyUpdatePropertyData CalculatedValueProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(CalculatedNumber), "CalculatedValue");

        [DependentProperty("SameAfterReset"), Serialize(Modes = SerializationMode.Internal_Output)]
        public double? CalculatedValue
        {
            // Both directions go through the current definition, so what a set value means depends
            // on the definition type.
            get { return Definition.CalculateFinalValue(this); }
            set { Definition.SetFinalValue(this, value); }
        }

        public double SafeValue
        {
            get
            {
                return CalculatedValue.GetValueOrDefault();
            }
        }

        public double? AggregateExtraBonuses(double? previousValue)
        {
            // Reading the field skips the lazy Bonuses getter; with no list the value passes
            // through unchanged.
            if (_Bonuses == null)
                return previousValue;

            // Bonuses are grouped by runtime type in order of first appearance, and the first
            // bonus of each group folds the whole group into the running value, so two bonuses of
            // one type and one of another mean two AggregateValue calls.
            var groupedBonuses =
                from b in Bonuses.NonNull()
                group b by b.GetType();

            foreach (var typeGroup in groupedBonuses)
            {
                var first = typeGroup.First();
                previousValue = first.AggregateValue(this, typeGroup, previousValue);
            }

            return previousValue;
        }

        private NumberBonusBase defaultBonus;
        [DependentProperty("CalculatedValue"), Serialize(), OwnedObject]
        public NumberBonusBase DefaultBonus
        {
            get
            {
                // Created on first read, normally by the definition so each definition type can
                // choose its default bonus.
                if (defaultBonus == null)
                    if (Definition != null)
                        DefaultBonus = Definition.CreateDefaultBonus(this);
                    else
                        DefaultBonus = new AddNumberBonus() { Name = DefaultBonusID, ID = DefaultBonusID };

                return defaultBonus;
            }
            protected set
            {
                // The old bonus is unhooked before the swap and the new one hooked after, so only
                // the current default bonus's DisplayValue changes invalidate CalculatedValue.
                if(defaultBonus != null)
                    defaultBonus.PropertyChanged -= value_PropertyChanged;

                UpdatePropertyValue("DefaultBonus", ref defaultBonus, value);

                if(value != null)
                    value.PropertyChanged += value_PropertyChanged;
            }
        }

        private void value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "DisplayValue")
                CalculatedValueProperty.InvalidateProperty(this);
        }

        public static PropertyUpdatePropertyData BonusesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(CalculatedNumber), "Bonuses");

        private ObservableList<NumberBonusBase> _Bonuses;
        [OwnedList(), Lazy(), ListenForCollectionChanged(Weak=false)]
        public ObservableList<NumberBonusBase> Bonuses
        {
            get { return BonusesProperty.GetPropertyValue(this, ref _Bonuses); }
            set { BonusesProperty.UpdatePropertyValue(this, ref _Bonuses, value); }
        }

        /// <summary>
        /// Any change to the bonus list invalidates CalculatedValue.
        /// </summary>
        protected void Bonuses_CollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CalculatedValueProperty.InvalidateProperty(this);
        }

        public virtual void Reset()
        {
            // Zeroing the default bonus leaves the definition's value and the other bonuses in
            // place, which is the state SameAfterReset checks for.
            DefaultBonus.Value = 0;
        }

        public string ResetDescription
        {
            // Shows PureCalculatedValue rounded half away from zero, e.g. 12.5 gives "Reset to 13"
            // and null gives "Reset to 0".
            get { return string.Format("Reset to {0}", Math.Round(PureCalculatedValue ?? 0, MidpointRounding.AwayFromZero)); }
        }
        
        [DependentProperty("ResetDescription")]
        public bool SameAfterReset
        {
            get { return DefaultBonus.Value == 0; }
        }

        private string _ResetConfirmationString;
        [Lazy()]
        public string ResetConfirmationString
        {
            get { return ResetConfirmationStringProperty.GetPropertyValue(this, ref _ResetConfirmationString); }
            set { ResetConfirmationStringProperty.UpdatePropertyValue(this, ref _ResetConfirmationString, value); }
        }
        public static PropertyUpdatePropertyData ResetConfirmationStringProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(CalculatedNumber), "ResetConfirmationString");

        public string CreateResetConfirmationString()
        {
            return string.Format("Are you sure you want to reset {0} to its default value?", Name);
        }

        public virtual void Copy(object other)
        {
            var otherNumber = other as CalculatedNumber;

            // The default bonus is cloned into the existing one rather than replaced, so this
            // number's DisplayValue subscription stays on the same object.
            ListHelpers.Clone(otherNumber.DefaultBonus, this.DefaultBonus);

            this.Name = otherNumber.Name;
            this.ID = otherNumber.ID;

            // A source that never created its bonus list leaves this number without one as well,
            // keeping both in the same unset state.
            if (otherNumber._Bonuses != null)
                ListHelpers.Clone(otherNumber.Bonuses, this.Bonuses);
            else
                this.Bonuses = null;
        }
    }
}
