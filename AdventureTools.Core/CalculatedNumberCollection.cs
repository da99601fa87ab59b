/*
 * Holds an owner's calculated numbers keyed by ID and creates missing ones on demand. Both
 * indexers return the stored number with the requested ID or make one from its definition, set its
 * ID and add it, so a plain read can grow Values. Copy relies on this to fill in numbers the
 * target lacks.
 */
using System.Linq.Expressions;
using System.Xml.Serialization;
using AlviVik.XAMLUtilities;
using System.Xml.Schema;
using System.Runtime.Serialization;
using System.Windows;

namespace AdventureTools.Core
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/AdventureTools.Monsters")]
    public class CalculatedNumberCollection : BaseOwnedObject, ICopyable
    {
        private IndexedObservableList<CalculatedNumber> values;
        [Serialize(), OwnedList()]
        public IndexedObservableList<CalculatedNumber> Values
        {
            get { if (values == null) Values = new IndexedObservableList<CalculatedNumber>(); return values; }
            set { UpdatePropertyValue("Values", ref values, value); }
        }

        public CalculatedNumber this[string id]
        {
            get
            {
                var value = Values.FindByID(id);

                if (value != null)
                    return value;

                // A string key is resolved against the shared core data's definitions before a new
                // number is made from it.
                var def = ModelRoots<CoreData>.Instance.CalculatedNumberDefinitions.FindByID(id);

                return CreateNewNumber(def);
            }
        }

        public CalculatedNumber this[CalculatedNumberDefinition definition]
        {
            get
            {
                var value = Values.FindByID(definition.ID);

                if (value != null)
                    return value;

                return CreateNewNumber(definition);
            }
        }

        private CalculatedNumber CreateNewNumber(CalculatedNumberDefinition definition)
        {
            var value = definition.CreateNew();
            value.ID = definition.ID;

            Values.Add(value);
            return value;
        }

        protected override void AttachToOwner()
        {
            base.AttachToOwner();

            // After this collection gains an owner, each number's Owner is invalidated so owner
            // lookups made through it are redone.
            foreach (var value in Values)
            {
                OwnerProperty.InvalidateProperty(value);
            }
        }

        public void Copy(object other)
        {
            var calculatedNumberCollection = other as CalculatedNumberCollection;

            // Numbers present only in this collection are left as they are; only the source's IDs
            // are cloned over.
            foreach (var value in calculatedNumberCollection.Values)
            {
                ListHelpers.Clone(value, this[value.ID]);
            }
        }
    }
}
