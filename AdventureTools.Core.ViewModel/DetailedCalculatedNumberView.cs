/*
 * Extends the adjustable-number editor with an optional name field and an optional details text
 * field. The name field comes before the inherited components and the details field comes after
 * them. The two switches and the details label are stored through static property-update
 * descriptors that are registered against the non-generic DetailedCalculatedNumberView type. The
 * non-generic subclass fixes the model type and adds a parameterless constructor.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Xml.Serialization;
using AlviVik.XAMLUtilities;
using System.Collections.Generic;
using System.Windows;

namespace AdventureTools.Core.ViewModel
{
    public class DetailedCalculatedNumberView<TNumberType> : SimpleAdjustableNumberView<TNumberType> where TNumberType : DetailedCalculatedNumber, new()
    {
        bool _AllowEditName;
        /// <summary>
        /// Details editing starts on. The name switch starts false, but both constructors set it to
        /// true.
        /// </summary>
        bool _AllowEditDetails = true;
        string _DetailsLabel;
        public DetailedCalculatedNumberView(TNumberType model) : base(model)
        {
            AllowEditName = true;
        }

        public DetailedCalculatedNumberView(string name, TNumberType model) : base(name, model)
        {
            AllowEditName = true;
        }
        public bool AllowEditName
        {
            get => AllowEditNameProperty.GetPropertyValue(this, ref _AllowEditName);
            set => AllowEditNameProperty.UpdatePropertyValue(this, ref _AllowEditName, value);
        }
        public bool AllowEditDetails
        {
            get => AllowEditDetailsProperty.GetPropertyValue(this, ref _AllowEditDetails);
            set => AllowEditDetailsProperty.UpdatePropertyValue(this, ref _AllowEditDetails, value);
        }
        /// <summary>
        /// When no label has been set, the label falls back to "Details".
        /// </summary>
        [EnsureDefaultValue(DefaultValue = "Details")]
        public string DetailsLabel
        {
            get => DetailsLabelProperty.GetPropertyValue(this, ref _DetailsLabel);
            set => DetailsLabelProperty.UpdatePropertyValue(this, ref _DetailsLabel, value);
        }

        public static PropertyUpdatePropertyData AllowEditNameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(DetailedCalculatedNumberView), nameof(AllowEditName));

        public static PropertyUpdatePropertyData AllowEditDetailsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(DetailedCalculatedNumberView), nameof(AllowEditDetails));

        public static PropertyUpdatePropertyData DetailsLabelProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(DetailedCalculatedNumberView), nameof(DetailsLabel));

        /// <summary>
        /// The switches are read while the sequence is enumerated, so changes made before
        /// enumeration take effect.
        /// </summary>
        protected override IEnumerable<object> CreateEditableComponents()
        {
            if (AllowEditName)
                yield return CreateNameEditField();

            foreach (var i in BaseCreateEditableComponents())
                yield return i;

            if (AllowEditDetails)
                yield return new SimpleEditableView(DetailsLabel, new TextEditField(Model, nameof(Model.Details)));
        }

        /// <summary>
        /// This is virtual so subclasses can replace the name editor. By default it binds a text
        /// field to the model's "Name" property.
        /// </summary>
        protected virtual object CreateNameEditField()
        {
            return new SimpleEditableView("Name", new TextEditField(Model, "Name"));
        }

        private IEnumerable<object> BaseCreateEditableComponents()
            => base.CreateEditableComponents();
    }
    
    public class DetailedCalculatedNumberView : DetailedCalculatedNumberView<DetailedCalculatedNumber>
    {
        public DetailedCalculatedNumberView(DetailedCalculatedNumber model) : base(model)
        {
        }

        public DetailedCalculatedNumberView(string name, DetailedCalculatedNumber model) : base(name, model)
        {
        }
        /// <summary>
        /// Returns a plain DetailedCalculatedNumber for the base class's model-creation hook.
        /// </summary>
        protected override DetailedCalculatedNumber CreateNewModel()
        {
            return new DetailedCalculatedNumber();
        }
        /// <summary>
        /// The parameterless constructor passes a null name and a null model to the base.
        /// </summary>
        public DetailedCalculatedNumberView() : base(null, null)
        {
        }
    }
}
