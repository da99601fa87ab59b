/*
 * Builds the editor for an attack-number model. The inherited calculated-number fields are put in
 * one group with a picker for the model's Defense reference, laid out in a single uniform column.
 * The calculated value is labelled "Attack Bonus".
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core.ViewModel
{
    public class AttackBonusView<TAttackNumberType> : CalculatedNumberView<TAttackNumberType> where TAttackNumberType : AttackNumber
    {
        /// <summary>
        /// The type parameter is constrained to a class, so the default passed here is null.
        /// </summary>
        public AttackBonusView() : this(default(TAttackNumberType)) { }
        public AttackBonusView(TAttackNumberType model) : base(null,  model)
        {
            CalculatedValueFieldName = "Attack Bonus";
        }
        protected override IEnumerable<object> CreateEditableComponents()
        {
            yield return new GroupEditView(Model)
            {
                ItemFields=BaseCreateEditableComponents().Concat(new object[]
                {
                    new ObjectReferenceView<AttackBonusDefinition,CalculatedNumberDefinition>(Model.Defense) {Name="Defense"},
                }),
                ItemsPanel = new ItemsPanelTemplate(TemplateHelpers.Uniform(null, 1))
            };
        }
        /// <summary>
        /// This lets the iterator above reach the inherited components without using base inside
        /// it.
        /// </summary>
        private IEnumerable<object> BaseCreateEditableComponents()
            => base.CreateEditableComponents();
    }
}
