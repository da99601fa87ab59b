/*
 * An adjustable attack number with the ID DefaultAttackBonus that also holds a reference to the
 * defense it is made against. Defense is marked as feeding CalculatedValue, and when the reference
 * is pointed at another defense in place, the handler invalidates Defense so the attack's value
 * follows. Copy copies the reference after the base number's state.
 */
using System;
using System.Runtime.Serialization;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
    [DataContract]
    public class AttackNumber : SimpleAdjustableNumber
    {
        public AttackNumber()
        {
            ID = "DefaultAttackBonus";
        }

        private ObjectReference<AttackBonusDefinition, CalculatedNumberDefinition> _Defense;
        [Serialize(), Lazy(), DependentProperty("CalculatedValue")]
        [ListenForPropertyChanged("ReferencedObject")]
        public ObjectReference<AttackBonusDefinition, CalculatedNumberDefinition> Defense
        {
            get { return DefenseProperty.GetPropertyValue(this, ref _Defense); }
            set { DefenseProperty.UpdatePropertyValue(this, ref _Defense, value); }
        }
        public static PropertyUpdatePropertyData DefenseProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(AttackNumber), "Defense");

        /// <summary>
        /// Another defense is picked in place on the reference; the attack's value follows it here.
        /// </summary>
        void Defense_ReferencedObjectChanged()
        {
            DefenseProperty.InvalidateProperty(this);
        }

        /// <summary>
        /// Starting value for the lazy Defense, a fresh reference by ID, so each attack gets its
        /// own reference object rather than sharing one.
        /// </summary>
        protected virtual ObjectReference<AttackBonusDefinition, CalculatedNumberDefinition> CreateDefense()
        {
            return new ObjectReference<AttackBonusDefinition, CalculatedNumberDefinition>() { ReferencedID = "DefaultADE5" };
        }

        public override void Copy(object other)
        {
            base.Copy(other);

            AttackNumber attack = other as AttackNumber;
            Defense.Copy(attack.Defense);
        }
    }
}
