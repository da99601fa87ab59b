/*
 * Builds the editor for a skill number. The inherited calculated-number fields and a "Trained"
 * check box bound to the model are put in one group, laid out in a single uniform column.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core.ViewModel
{
    public class SkillNumberView : CalculatedNumberView<SkillNumber>
    {
        public SkillNumberView(SkillNumber model) : base(model)
        {
        }
        public SkillNumberView(string name, SkillNumber model) : base(name, model)
        {
        }
        protected override IEnumerable<object> CreateEditableComponents()
        {
            yield return new GroupEditView(Model)
            {
                ItemFields = BaseCreateEditableComponents().Concat(new object[]
                {
                    new CheckBoxView("Trained", Model, "Trained"),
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
