/*
 * Abstract rule set shared by calculated numbers: subclasses compute the pure and final values,
 * accept set values, build the formula display and create new numbers. A definition can watch
 * properties on a number's owner through weak property-changed listeners; when one fires, the
 * number's CalculatedValue is invalidated and its current definition is told which property
 * changed. Subclasses can also override the owner lookup and the attach and detach hooks that
 * CalculatedNumber calls.
 */
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows;
using AlviVik.XAMLUtilities;
using System.Windows.Documents;
using System.Collections.Generic;

namespace AdventureTools.Core
{
    [ModelRoot(typeof(CoreData))]
    public abstract class CalculatedNumberDefinition : IDataItem, INamedObject
    {
        public CalculatedNumberDefinition()
        {
            RoundToNearest = true;
        }

        [Serialize()]
        public string ID { get; set; }
        [Serialize()]
        public bool RoundToNearest { get; set; }
        [Serialize(Modes = SerializationMode.FileAndInternal_Output)]
        public string Name { get; set; }

        public virtual bool SupportsFormula { get { return false; } }
        /// <summary>
        /// A null result here makes CalculatedNumber pass over this definition and use its default
        /// one.
        /// </summary>
        public virtual object GetOwner(CalculatedNumber number)
        {
            return number.Owner;
        }

        public virtual void AttachToOwner(CalculatedNumber number)
        {
        }

        public virtual void DetachFromOwner(CalculatedNumber number, IOwnedObject owner)
        {
        }

        public virtual NumberBonusBase CreateDefaultBonus(CalculatedNumber number)
        {
            return new AddNumberBonus() { Name = CalculatedNumber.DefaultBonusID, ID = CalculatedNumber.DefaultBonusID };
        }

        public abstract double? Calculate(CalculatedNumber number);

        public abstract CalculatedNumber CreateNew();

        public abstract double? CalculateFinalValue(CalculatedNumber number);
        public abstract void SetFinalValue(CalculatedNumber number, double? value);
        public abstract IEnumerable<Block> GetFormulaBlock(CalculatedNumber calculatedNumber);
        protected abstract void DependentPropertyChanged(CalculatedNumber number, string propertyName);

        private static void RecalculateListener(object sender, EventKey key, PropertyChangedEventArgs e)
        {
            // Index 1 of the key is the number, matching its place after this definition in
            // GetListenerKey.
            var number = key.GetValue<CalculatedNumber>(1);
            CalculatedNumber.CalculatedValueProperty.InvalidateProperty(number);
            // Dispatch goes to the number's current definition, which may not be the one that
            // registered the listener.
            number.Definition.DependentPropertyChanged(number, e.PropertyName);
        }

        private EventKey GetListenerKey(CalculatedNumber number, IOwnedObject owner, string propertyName)
        {
            // Add and remove build the key from the same four values, so a removal has to pass the
            // same number, owner and property name as the add.
            return new EventKey(false, this, number, owner, propertyName);
        }
        public void AddRecalculatePropertyListener(CalculatedNumber number, IOwnedObject owner, string propertyName)
        {
            WeakEventHelpers.AddPropertyChangedListener(owner, GetListenerKey(number, owner, propertyName), propertyName, RecalculateListener);
        }

        public void RemoveRecalculatePropertyListener(CalculatedNumber number, IOwnedObject owner, string propertyName)
        {
            WeakEventHelpers.RemovePropertyChangedListener(owner, GetListenerKey(number, owner, propertyName), propertyName);
        }
    }
}
