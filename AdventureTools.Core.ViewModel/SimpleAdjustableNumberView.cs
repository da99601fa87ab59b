/*
 * Adds an adjustment chooser to a calculated number's editor when the model's definition offers
 * adjustments. In that case the inherited components and the chooser are wrapped in a single group
 * laid out in one uniform column. Otherwise the inherited components pass through unchanged.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core.ViewModel
{
    public class SimpleAdjustableNumberView<TNumberType> : CalculatedNumberView<TNumberType> where TNumberType : SimpleAdjustableNumber, new()
    {
        public SimpleAdjustableNumberView(TNumberType model) : base(model)
        {
        }
        public SimpleAdjustableNumberView(string name, TNumberType model) : base(name, model)
        {
        }
        protected override IEnumerable<object> CreateEditableComponents()
        {
            var components = base.CreateEditableComponents();
            // The chooser appears only if the definition implements
            // ISimpleAdjustableNumberDefinition and its AvailableAdjustments is not null. A null
            // or other definition gets the plain components.
            var definition = Model.Definition as ISimpleAdjustableNumberDefinition;
            if (definition != null && definition.AvailableAdjustments != null)
            {
                // The inherited sequence is copied into a list so the chooser is appended after
                // every base field.
                var fields = new List<object>(components);
                fields.Add(new ChoiceEditField(Model, "Adjustment")
                    {
                        Choices = definition.AvailableAdjustments,
                        DisplayMemberPath = "DisplayName"
                    });
                // The caller receives one group in place of the separate base components.
                return new object[]
                {
                    new GroupEditView( Model)
                        { ItemFields = fields, ItemsPanel = new ItemsPanelTemplate(TemplateHelpers.Uniform(null, 1)) },
                };
            }
            else
                return components;
        }
    }
    public class SimpleAdjustableNumberView : SimpleAdjustableNumberView<SimpleAdjustableNumber>
    {
        public SimpleAdjustableNumberView(SimpleAdjustableNumber model) : base(model)
        {
        }
        public SimpleAdjustableNumberView(string name, SimpleAdjustableNumber model) : base(name, model)
        {
        }
    }
}
