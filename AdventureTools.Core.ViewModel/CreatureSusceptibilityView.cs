/*
 * Generic editor, drawn in the BorderedEdit view, for a creature susceptibility to some Keyword
 * type. After the base components it adds a calculated amount, labelled by AmountName and kept at
 * zero or more, and a details text field.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core.ViewModel
{
    public class CreatureSusceptibilityView<TObjectType> : ObjectReferenceView <TObjectType, Keyword, CreatureSusceptibility<TObjectType>>
        where TObjectType : Keyword, new()
    {
        public CreatureSusceptibilityView() : this(null)
        {
        }

        public CreatureSusceptibilityView(CreatureSusceptibility<TObjectType> model)
            : base(model)
        {
            this.ViewID = "BorderedEdit";
        }

        public static PropertyUpdatePropertyData AmountNameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(CreatureSusceptibilityView<TObjectType>), "AmountName");

        private string _AmountName;
        public string AmountName
        {
            get { return AmountNameProperty.GetPropertyValue<string>(this, ref _AmountName); }
            set { AmountNameProperty.UpdatePropertyValue(this, ref _AmountName, value); }
        }

        protected override IEnumerable<object> CreateEditableComponents()
        {
            foreach (Object o in base.CreateEditableComponents())
                yield return o;

            // The iterator reads AmountName only when the components are enumerated, so a name set
            // after construction but before enumeration still labels the amount.
            var amountView = new CalculatedNumberView(Model.Amount) { Name = AmountName };

            amountView.CalculatedValueField.MinimumValue = 0;
            yield return amountView;

            yield return new SimpleEditableView("Details", new TextEditField(Model, "Details"));
        }
    }
}
