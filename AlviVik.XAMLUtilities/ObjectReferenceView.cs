/*
 * Builds an editor for an ObjectReference: a choice field whose selected item is the reference's
 * ReferencedObject, drawn from the object list that ObjectReference<TObjectType,
 * TListType>.GetObjectList returns. The two shorter generic classes only fix type parameters. One
 * uses the object type as its own list type, and both use the matching ObjectReference as the
 * reference type. The three-parameter class does the work: CreateEditableComponents yields the
 * field when AllowEditObject is set. Its choices are a sorted, filtered view of the shared list
 * when Filter has handlers, and Model.Choices otherwise. AllowCustom lets typed text become a new
 * object, and DefaultToFirst fills an empty reference with the first matching object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections;

namespace AlviVik.XAMLUtilities
{
    public class ObjectReferenceView<TObjectType> : ObjectReferenceView<TObjectType, TObjectType, ObjectReference<TObjectType>>
        where TObjectType : class, INamedObject, IDataItem
    {
        public ObjectReferenceView(string name, ObjectReference<TObjectType> reference)
            : base(name, reference) { }

        public ObjectReferenceView(ObjectReference<TObjectType> reference)
            : base(reference) { }

        public ObjectReferenceView()
            : base() { }
    }

    public class ObjectReferenceView<TObjectType, TListType> : ObjectReferenceView<TObjectType, TListType, ObjectReference<TObjectType, TListType>>
        where TObjectType : class, TListType
        where TListType : class, INamedObject, IDataItem
    {
        public ObjectReferenceView(string name, ObjectReference<TObjectType, TListType> reference)
            : base(name, reference) { }

        public ObjectReferenceView(ObjectReference<TObjectType, TListType> reference)
            : base(reference) { }

        public ObjectReferenceView()
            : base() { }
    }

    /// <summary>
    /// Every constructor sets AllowEditObject to true, so the editor appears unless a caller turns
    /// it off afterwards.
    /// </summary>
    public class ObjectReferenceView<TObjectType, TListType, TReferenceType> : EditableViewModel<TReferenceType>

        where TObjectType : class, TListType
        where TListType : class, INamedObject, IDataItem
        where TReferenceType : ObjectReference<TObjectType, TListType>, new()
    {
        public ObjectReferenceView(string name, TReferenceType reference)
            : base(name, reference)
        {
            AllowEditObject = true;
        }

        public ObjectReferenceView(TReferenceType reference)
            : base(reference)
        {
            AllowEditObject = true;
        }

        public ObjectReferenceView()
            : base()
        {
            AllowEditObject = true;
        }

        private bool _AllowCustom;
        public bool AllowCustom
        {
            get { return AllowCustomProperty.GetPropertyValue(this, ref _AllowCustom); }
            set { AllowCustomProperty.UpdatePropertyValue(this, ref _AllowCustom, value); }
        }
        public static PropertyUpdatePropertyData AllowCustomProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ObjectReferenceView<TObjectType, TListType>), "AllowCustom");

        private bool _DefaultToFirst;
        [CallOnChangedMethod]
        public bool DefaultToFirst
        {
            get { return DefaultToFirstProperty.GetPropertyValue(this, ref _DefaultToFirst); }
            set { DefaultToFirstProperty.UpdatePropertyValue(this, ref _DefaultToFirst, value); }
        }
        public static PropertyUpdatePropertyData DefaultToFirstProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ObjectReferenceView<TObjectType, TListType>), "DefaultToFirst");

        protected void OnDefaultToFirstChanged()
        {
            // Only switching the flag on matters. With DefaultToFirst true and no referenced
            // object, the first TObjectType in the shared list is taken; turning the flag off
            // keeps the current reference. First throws InvalidOperationException when the list
            // holds no TObjectType item.
            if (DefaultToFirst && Model.ReferencedObject == null)
                Model.ReferencedObject = ObjectReference<TObjectType, TListType>.GetObjectList().OfType<TObjectType>().First();
        }


        private bool _AllowEditObject;
        public bool AllowEditObject
        {
            get { return AllowEditObjectProperty.GetPropertyValue(this, ref _AllowEditObject); }
            set { AllowEditObjectProperty.UpdatePropertyValue(this, ref _AllowEditObject, value); }
        }
        public static PropertyUpdatePropertyData AllowEditObjectProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ObjectReferenceView<TObjectType, TListType, TReferenceType>), "AllowEditObject");

        /// <summary>
        /// Handlers vote on each list item. When several handlers are attached, invoking the event
        /// returns only the last handler's result.
        /// </summary>
        public event Predicate<TObjectType> Filter;

        /// <summary>
        /// An iterator, so the field is built when the result is enumerated, not when the method is
        /// called. With AllowEditObject false it yields nothing.
        /// </summary>
        protected override IEnumerable<object> CreateEditableComponents()
        {
            if (AllowEditObject)
            {
                // With AllowCustom the field accepts typed text, which ConvertStringToObject turns
                // into a new object. A view with Filter handlers offers the filtered choices sorted
                // by name; otherwise the list's own order is kept.
                ChoiceEditField editor = new ChoiceEditField(Model, "ReferencedObject")
                {
                    IsEditable = AllowCustom,
                    Choices = Filter != null ? (IEnumerable)CreateChoiceCollectionView() : Choices,
                    DisplayMemberPath = "Name",
                    StringToObject = ConvertStringToObject,
                    ObjectToString = ConvertObjectToString
                };
                yield return editor;
            }
        }

        public IEnumerable<TObjectType> Choices
        {
            get { return Model.Choices.OfType<TObjectType>(); }
        }

        /// <summary>
        /// A fresh reference comes from the new() constraint. With DefaultToFirst set, the first
        /// TObjectType in the shared list is preselected, and an empty list throws as in
        /// OnDefaultToFirstChanged.
        /// </summary>
        protected override TReferenceType CreateNewModel()
        {
            TReferenceType model = new TReferenceType();
            if (DefaultToFirst)
                model.ReferencedObject = ObjectReference<TObjectType, TListType>.GetObjectList().OfType<TObjectType>().First();
            return model;
        }

        /// <summary>
        /// Text typed into an editable field becomes a new TObjectType with that Name.
        /// Activator.CreateInstance needs a public parameterless constructor, and the object is not
        /// added to the shared list here.
        /// </summary>
        private object ConvertStringToObject(string s)
        {
            TObjectType model = Activator.CreateInstance<TObjectType>();
            model.Name = s;
            return model;
        }

        /// <summary>
        /// Anything that is not a TObjectType, null included, shows as null text.
        /// </summary>
        private string ConvertObjectToString(object o)
        {
            TObjectType item = o as TObjectType;
            if (item != null)
                return item.Name;
            return null;
        }

        /// <summary>
        /// Sorts the shared object list by Name, ascending, keeping only TObjectType items.
        /// </summary>
        private ObservableListView CreateChoiceCollectionView()
        {
            ObservableListView view = new ObservableListView(ObjectReference<TObjectType, TListType>.GetObjectList())
            {
                SortDescriptions = { new SortDescription("Name", ListSortDirection.Ascending) }
            };
            // Filter handlers are asked each time the view filters, so handlers added after the
            // view is built apply from its next refresh.
            view.Filter += IsFiltered;
            // A selector follows the current item of a view it is given, so the current item is
            // the referenced object (or none), not the first choice.
            view.MoveCurrentTo(Model.ReferencedObject);

            return view;
        }

        /// <summary>
        /// Items of the list type that are not TObjectType are always dropped; with no handlers
        /// attached, every TObjectType passes.
        /// </summary>
        private bool IsFiltered(object o)
        {
            return o is TObjectType && (Filter == null || Filter(o as TObjectType));
        }


    }
}
