/*
 * A calculated number that can carry one chosen adjustment bonus taken from its definition's list
 * of available adjustments. The adjustment is stored by ID and resolved against that list, at once
 * when the list exists or on a later read otherwise, and each newly set adjustment is placed at
 * the front of the bonus list so it joins the calculation.
 */
using System;
using System.Runtime.Serialization;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/AdventureTools.Monsters")]
    public class SimpleAdjustableNumber : CalculatedNumber
    {
        private string adjustmentID;
        [Serialize()]
        public string AdjustmentID
        {
            // Prefers the resolved adjustment's ID and falls back to the ID kept while no list was
            // available.
            get { return Adjustment != null ? Adjustment.ID : adjustmentID; }
            set
            {
                if (value != null)
                {
                    var simpleDefinition = Definition as ISimpleAdjustableNumberDefinition;

                    // Without a definition list the ID is only stored, and CreateAdjustment
                    // resolves it on the first read of Adjustment.
                    if (simpleDefinition != null && simpleDefinition.AvailableAdjustments != null)
                        Adjustment = simpleDefinition.AvailableAdjustments.FindByID(value);
                    else
                        adjustmentID = value;
                }
                else
                {
                    adjustmentID = null;
                    Adjustment = null;
                }
            }
        }

        protected override void OnDefinitionChanged()
        {
            if (Adjustment == null)
            { }
        }

        private NumberBonusBase _Adjustment;
        [Lazy(), DependentProperty("CalculatedValue"), CallOnChangedMethod()]
        public NumberBonusBase Adjustment
        {
            get { return AdjustmentProperty.GetPropertyValue(this, ref _Adjustment); }
            set { AdjustmentProperty.UpdatePropertyValue(this, ref _Adjustment, value); }
        }
        public static PropertyUpdatePropertyData AdjustmentProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(SimpleAdjustableNumber), "Adjustment");

        protected NumberBonusBase CreateAdjustment()
        {
            var simpleDefinition = Definition as ISimpleAdjustableNumberDefinition;

            if (simpleDefinition != null && simpleDefinition.AvailableAdjustments != null)
                return simpleDefinition.AvailableAdjustments.FindByID(adjustmentID);

            return null;
        }

        protected void OnAdjustmentChanged()
        {
            // Puts the adjustment at position 0 of the bonus list so it is aggregated with the
            // other bonuses.
            Bonuses.PadAndInsert(0, Adjustment);
        }

        public override void Copy(object other)
        {
            base.Copy(other);

            var adj = other as SimpleAdjustableNumber;

            if (adj != null)
            {
                // Copied by ID through the setter, so the adjustment resolves against this
                // number's own definition.
                AdjustmentID = adj.AdjustmentID;
            }
        }
    }
}
