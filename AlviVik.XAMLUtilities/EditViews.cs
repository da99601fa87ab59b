using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// A labelled edit row: Name is the label, Model the field (or view) that edits the value.
    /// </summary>
    public class SimpleEditableView : EditableViewModel<object>
    {
        public SimpleEditableView() { }

        public SimpleEditableView(string name, object field) : base(name, field)
        {
            if (field is IOwnedObject owned && owned.Owner == null)
                owned.Owner = this;
        }
    }

    /// <summary>
    /// A labelled check box over a bool property of the source.
    /// </summary>
    public class CheckBoxView : SimpleEditableView
    {
        public CheckBoxView(string name, object source, string propertyName) : base(name, new EditField(source, propertyName)) { }
    }

    /// <summary>
    /// Picks its Model from Choices; a new Model is pushed back into the list the view was made for.
    /// </summary>
    public class ChoiceView : ViewModelBase<object>
    {
        public ChoiceView() { }

        public ChoiceView(object element) : base(element) { }

        private bool _IsEditable;
        public static PropertyUpdatePropertyData IsEditableProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ChoiceView), "IsEditable");
        public bool IsEditable
        {
            get { return IsEditableProperty.GetPropertyValue(this, ref _IsEditable); }
            set { IsEditableProperty.UpdatePropertyValue(this, ref _IsEditable, value); }
        }

        private IEnumerable _Choices;
        public static PropertyUpdatePropertyData ChoicesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ChoiceView), "Choices");
        public IEnumerable Choices
        {
            get { return ChoicesProperty.GetPropertyValue(this, ref _Choices); }
            set { ChoicesProperty.UpdatePropertyValue(this, ref _Choices, value); }
        }
    }

    /// <summary>
    /// Shows several fields together, laid out by ItemsPanel. A lazy ItemFields sequence is read
    /// once, so the fields keep their identity; unowned fields are owned by the group.
    /// </summary>
    public class GroupEditView : EditableViewModel<object>
    {
        public GroupEditView() { }

        public GroupEditView(object model) : base(model) { }

        private IEnumerable<object> _ItemFields;
        public static PropertyUpdatePropertyData ItemFieldsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GroupEditView), "ItemFields");
        public IEnumerable<object> ItemFields
        {
            get
            {
                if (_ItemFields != null && !itemFieldsRead)
                {
                    itemFieldsRead = true;
                    if (!(_ItemFields is IList<object>))
                        _ItemFields = _ItemFields.ToList();
                    foreach (var owned in _ItemFields.OfType<IOwnedObject>().Where(f => f.Owner == null))
                        owned.Owner = this;
                }
                return _ItemFields;
            }
            set
            {
                itemFieldsRead = false;
                ItemFieldsProperty.UpdatePropertyValue(this, ref _ItemFields, value);
            }
        }
        private bool itemFieldsRead;

        private ItemsPanelTemplate _ItemsPanel;
        public static PropertyUpdatePropertyData ItemsPanelProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GroupEditView), "ItemsPanel");
        public ItemsPanelTemplate ItemsPanel
        {
            get { return ItemsPanelProperty.GetPropertyValue(this, ref _ItemsPanel); }
            set { ItemsPanelProperty.UpdatePropertyValue(this, ref _ItemsPanel, value); }
        }

        protected override IEnumerable<object> CreateEditableComponents()
        {
            return ItemFields ?? Enumerable.Empty<object>();
        }
    }

    /// <summary>
    /// Shows its Model's editable components (the edit pane of an object).
    /// </summary>
    public class EditView : TemplateViewBase
    {
        public EditView() { }

        public EditView(object model) : base(model) { }
    }

    /// <summary>
    /// A reset button for its Model, without a confirmation prompt.
    /// </summary>
    public class ValueResetView : ViewModelBase<ICanReset>
    {
        public ValueResetView() { }

        public ValueResetView(ICanReset model) : base(model) { }

        private bool _IsEnabled = true;
        public static PropertyUpdatePropertyData IsEnabledProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ValueResetView), "IsEnabled");
        public bool IsEnabled
        {
            get { return IsEnabledProperty.GetPropertyValue(this, ref _IsEnabled); }
            set { IsEnabledProperty.UpdatePropertyValue(this, ref _IsEnabled, value); }
        }

        private CommandView resetCommand;
        public CommandView ResetCommand
        {
            get
            {
                if (resetCommand == null)
                    resetCommand = new CommandView(new ResetCommand { ConfirmReset = false, Owner = Model });
                return resetCommand;
            }
        }
    }
}
