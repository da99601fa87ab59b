/*
 * View models for editing a CalculatedNumber: the non-generic and one-parameter classes only fix
 * the model type and an int value type, and the two-parameter class does the work. On first read
 * it builds a numeric edit field bound to the model's CalculatedValue, and
 * CreateCalculatedValueView wraps that field in a simple editable view. CreateEditableComponents
 * yields a single horizontal group holding the value view and a reset view. On attach the view
 * takes its name from the model, and the lazily built reset command gets the model as owner.
 */
namespace AdventureTools.Core.ViewModel
{
    using System.Collections.Generic;
    using AlviVik.XAMLUtilities;
    using System.Windows.Controls;
    using System.Windows;

    public class CalculatedNumberView<TModelType> : CalculatedNumberView<TModelType, int> where TModelType : CalculatedNumber
    {
        public CalculatedNumberView(TModelType model) : base(model)
        {
        }
        public CalculatedNumberView(string name, TModelType model) : base(name, model)
        {
        }
    }

    public class CalculatedNumberView : CalculatedNumberView<CalculatedNumber>
    {
        public CalculatedNumberView(CalculatedNumber model) : base(model)
        {
        }
        public CalculatedNumberView(string name, CalculatedNumber model) : base(name, model)
        {
        }
    }

    public class CalculatedNumberView<TModelType, TValueType> : EditableViewModel<TModelType> 
        where TModelType : CalculatedNumber
        where TValueType : struct
    {
        string _CalculatedValueFieldName;
        double _TickFrequency;
        IViewModel _CalculatedValueView;

        public CalculatedNumberView(TModelType model) : base(model)
        {
            // Tick frequency starts at 1 and is copied into the edit field when CreateSubEditField
            // runs, so to take effect it must be set before CalculatedValueField is first read.
            TickFrequency = 1;
        }

        public CalculatedNumberView(string name, TModelType model) : base(model)
        {
            Name = name;
            TickFrequency = 1;
        }

        protected override void DetachFromModel(TModelType oldValue)
        {
            base.DetachFromModel(oldValue);
            // Clears the name only when it came from the detached model, so a name that differs
            // from the model's survives.
            if (Name == oldValue.Name)
            {
                Name = null;
            }
        }

        protected virtual NumberEditField<TValueType> CreateSubEditField()
        {
            return new NumberEditField<TValueType>(Model, "CalculatedValue")
            {
                TickFrequency = TickFrequency
            };
        }

        public static PropertyUpdatePropertyData CalculatedValueFieldNameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(CalculatedNumberView<TModelType, TValueType>), "CalculatedValueFieldName");

        public string CalculatedValueFieldName
        {
            get
            {
                return CalculatedValueFieldNameProperty.GetPropertyValue(this, ref _CalculatedValueFieldName);
            }
            set
            {
                CalculatedValueFieldNameProperty.UpdatePropertyValue(this, ref _CalculatedValueFieldName, value);
            }
        }

        NumberEditField<TValueType> calculatedValueField;
        [OwnedObject]
        public NumberEditField<TValueType> CalculatedValueField
        {
            get
            {
                // Created through the virtual CreateSubEditField, so derived classes can supply a
                // differently configured field.
                if (calculatedValueField == null) CalculatedValueField = CreateSubEditField();
                return calculatedValueField;
            }
            set
            {
                this.UpdatePropertyValue("CalculatedValueField", ref calculatedValueField, value);
            }
        }

        public static PropertyUpdatePropertyData TickFrequencyProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(CalculatedNumberView), "TickFrequency");

        public double TickFrequency
        {
            get
            {
                return TickFrequencyProperty.GetPropertyValue(this, ref _TickFrequency);
            }
            set
            {
                TickFrequencyProperty.UpdatePropertyValue(this, ref _TickFrequency, value);
            }
        }

        public static PropertyUpdatePropertyData CalculatedValueViewProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(CalculatedNumberView<TModelType, TValueType>), "CalculatedValueView");

        [LazyAttribute]
        public IViewModel CalculatedValueView
        {
            get
            {
                return CalculatedValueViewProperty.GetPropertyValue(this, ref _CalculatedValueView);
            }
            set
            {
                CalculatedValueViewProperty.UpdatePropertyValue(this, ref _CalculatedValueView, value);
            }
        }

        protected virtual IViewModel CreateCalculatedValueView()
        {
            // IsEnabled and InfoObject are read once here; later changes to AllowEditing do not
            // reach a view already created.
            return new SimpleEditableView(CalculatedValueFieldName, CalculatedValueField)
            {
                IsEnabled = AllowEditing,
                InfoObject = InfoView.GetInfoObject(this)
            };
        }

        bool _AllowEditing = true;
        public static PropertyUpdatePropertyData AllowEditingProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(CalculatedNumberView), "AllowEditing");

        public bool AllowEditing
        {
            get
            {
                return AllowEditingProperty.GetPropertyValue(this, ref _AllowEditing);
            }
            set
            {
                AllowEditingProperty.UpdatePropertyValue(this, ref _AllowEditing, value);
            }
        }

        CommandView resetCommand;
        public CommandView ResetCommand
        {
            get
            {
                if (resetCommand == null)
                {
                    // Built once, with ConfirmReset turned off; its owner is set in AttachToModel.
                    resetCommand = new CommandView( new ResetCommand()
                    {
                        ConfirmReset = false
                    });
                }
                return resetCommand;
            }
        }

        protected override void AttachToModel()
        {
            base.AttachToModel();

            ((IOwnedObject)ResetCommand.Model).Owner = Model;
            Name = Model.Name;
        }

        protected override IEnumerable<object> CreateEditableComponents()
        {
            // As an iterator, each enumeration builds a new GroupEditView; the reset view copies
            // AllowEditing at that moment and takes the model as owner.
            GroupEditView editComponent = new GroupEditView(Model)
            {
                ItemFields = new object[] { CalculatedValueView, new ValueResetView(Model)
                {
                    IsEnabled = AllowEditing,
                    Owner = Model
                } },
                ItemsPanel =
                                new ItemsPanelTemplate(TemplateHelpers.Stack(Orientation.Horizontal))
            };
            yield return editComponent;

        }
    }
}
