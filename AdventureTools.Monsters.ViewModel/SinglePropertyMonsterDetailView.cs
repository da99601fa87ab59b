/*
 * Edits one named text property of a Monster through a wrapping text field. The view's Name and
 * ViewID follow the property name.
 */
using System.Collections.Generic;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters.ViewModel
{
    public class SinglePropertyMonsterDetailView : MonsterDetailView
    {
        public SinglePropertyMonsterDetailView(Monster model, string propertyName)
        {
            // PropertyName is set before Model, so OnPropertyNameChanged sets the ViewID from it
            // first.
            PropertyName = propertyName;
            Model = model;
            Name = PropertyName;
            EditField = new TextEditField(model, propertyName) { TextWrapping = System.Windows.TextWrapping.Wrap };
        }

        private string propertyName;
        [CallOnChangedMethod]
        public string PropertyName { get { return propertyName; } set { this.UpdatePropertyValue("PropertyName", ref propertyName, value); } }
        protected void OnPropertyNameChanged()
        {
            // Keeps the ViewID in step with the property name.
            GeneralHelpers.SetViewID(this, PropertyName);
        }

        private EditField editField;
        public EditField EditField { get { return editField; } set { this.UpdatePropertyValue("EditField", ref editField, value); } }

        /// <summary>
        /// Edit mode yields a separate TextEditField for the same property, without the wrapping
        /// set on EditField.
        /// </summary>
        protected override IEnumerable<object> CreateEditableComponents()
        {
            yield return new TextEditField(Model, PropertyName);
        }
    }
}
