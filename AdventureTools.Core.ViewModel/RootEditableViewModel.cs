/*
 * Base view model for top-level, storable model objects that are edited inside a transaction.
 * GetEditState picks the object to edit: either this instance or, for official models or copy
 * commands, a clone with a new ID that is added to the parent list or the global list. It then
 * returns that object's panel from CreateEditPanel. CommitChanges marks the copy as kept,
 * RevertChanges removes an uncommitted copy, and ClearEditableComponents resets ThingToEdit so
 * that IsEditing turns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core.ViewModel
{
    public abstract class RootEditableViewModel<TModelType> : EditableViewModel< TModelType>, AlviVik.XAMLUtilities.IRootEditableViewModel, AlviVik.XAMLUtilities.IListedObject where TModelType : class, AlviVik.XAMLUtilities.IStoredModelObject, AlviVik.XAMLUtilities.IDataItem, AlviVik.XAMLUtilities.IOwnedObject, AlviVik.XAMLUtilities.IExportable, AlviVik.XAMLUtilities.INamedObject, IHaveLevel
    {
        /// <summary>
        /// Backing field for ThingToEdit, read and written only through ThingToEditProperty so that
        /// its update handling runs.
        /// </summary>
        RootEditableViewModel<TModelType> _ThingToEdit;
        public static PropertyUpdatePropertyData ThingToEditProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(RootEditableViewModel<TModelType>), nameof(ThingToEdit));
        public static PropertyUpdatePropertyData IsEditingProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(RootEditableViewModel<TModelType>), nameof(IsEditing));

        protected abstract ICreateSummary CreateIdentityView();

        static RootEditableViewModel()
        {
            // Runs once for each closed TModelType and registers property stores with a weak
            // property-changed listener whose name is empty.
            ModelProperty.AddPropertyStores(typeof(RootEditableViewModel<TModelType>), new ListenForPropertyChangedAttribute(string.Empty) { Weak = true });
        }

        public RootEditableViewModel()
        {
        }

        public RootEditableViewModel(TModelType model)
            : base(model)
        { }

        /// <summary>
        /// Only a Name change is forwarded, as a ModelName change notice; other model properties
        /// raise nothing here.
        /// </summary>
        protected virtual void Model_Changed(System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(AlviVik.XAMLUtilities.INamedObject.Name))
            {
                OnPropertyChanged(nameof(ModelName));
            }
        }

        public string ModelName
        {
            get
            {
                return Model.Name;
            }
        }

        public int ModelLevel
        {
            get
            {
                return Model.Level;
            }
        }

        /// <summary>
        /// The field is static in a generic class, so each TModelType has its own value. When it is
        /// null, CreateEditPanel falls back to ContentEditSelectionState.
        /// </summary>
        static Type contentSelectionStateType;

        public static Type ContentSelectionStateType
        {
            get { return contentSelectionStateType; }
            set { contentSelectionStateType = value; }
        }

        public bool NewObjectCommited { get; set; }

        //ugh, interface naming conflicts
        AlviVik.XAMLUtilities.IRootEditableViewModel AlviVik.XAMLUtilities.IRootEditableViewModel.ThingToEdit
        {
            get
            {
                return ThingToEdit;
            }

            // A value that is not a RootEditableViewModel of the same TModelType becomes null,
            // which makes IsEditing false.
            set
            {
                ThingToEdit = value as RootEditableViewModel<TModelType>;
            }
        }

        public RootEditableViewModel<TModelType> ThingToEdit
        {
            get
            {
                return ThingToEditProperty.GetPropertyValue<RootEditableViewModel<TModelType>>(this, ref _ThingToEdit);
            }
            set
            {
                ThingToEditProperty.UpdatePropertyValue<RootEditableViewModel<TModelType>>(this, ref _ThingToEdit, value);
            }

        }


        public override void ClearEditableComponents()
        {
            base.ClearEditableComponents();
            // Clearing ThingToEdit and the commit flag returns the object to its non-editing
            // state. IsEditing is computed, so its change has to be raised by hand.
            ThingToEdit = null;
            NewObjectCommited = false;
            IsEditingProperty.InvalidateProperty(this);
        }

        /// <summary>
        /// Every model created here gets a fresh GUID string as its ID, replacing any ID the base
        /// supplied.
        /// </summary>
        protected override TModelType CreateNewModel()
        {
            //form a premade
            TModelType newModel = base.CreateNewModel();

            //form with a new guid
            newModel.ID = System.Guid.NewGuid().ToString();
            return newModel;
        }

        [CallOnChangedMethod]
        public bool IsEditing
        {
            get
            {
                return ThingToEdit != null;
            }
        }

        public System.Collections.IList ParentList { get; set; }



        protected override void AttachToOwner()
        {
            base.AttachToOwner();

            // When a model is present, its owner becomes the shared model root from
            // ObjectReference, not this view model's owner.
            if (Model != null)
            {
                Model.Owner = ObjectReference<TModelType, TModelType>.GetModelRoot();
            }
        }


        public virtual void OnIsEditingChanged()
        {
        }

        /// <summary>
        /// Editing an official model, or running a command with CreateCopy set, makes ThingToEdit a
        /// clone with IsOfficial false and a new GUID. The clone is added to ParentList if that is
        /// set, or else to the global object list, and its own ThingToEdit points at itself so it
        /// reports IsEditing. Otherwise this instance edits itself.
        /// </summary>
        public virtual IHaveState GetEditState(ITransactionCommand command)
        {
            ThingToEdit = this;

            if (Model.IsOfficial || command.CreateCopy)
            {
                //clone
                ThingToEdit = ListHelpers.Clone(this) as RootEditableViewModel<TModelType>;
                ThingToEdit.Owner = Owner;
                ThingToEdit.Model.IsOfficial = false;

                //assign guid
                ThingToEdit.Model.ID = System.Guid.NewGuid().ToString();

                //push to top level
                OwnershipHelpers.GetOwner<IHaveStateTracker>(this);


                if (ParentList != null)
                {
                    ParentList.Add(ThingToEdit);
                }
                else
                {
                    ObjectReference<TModelType>.GetObjectList().Add(ThingToEdit.Model);
                }

                ThingToEdit.ThingToEdit = ThingToEdit;

            }

            // The panel is built by the object being edited, so its commands and components belong
            // to the clone when one was made.
            return ThingToEdit.CreateEditPanel(command);
        }



        private IHaveState CreateEditPanel(ITransactionCommand command)
        {
            // The configured type must derive from ContentSelectionState and have a public
            // parameterless constructor, or creation or the cast throws.
            var result = (ContentSelectionState)Activator.CreateInstance(contentSelectionStateType ?? typeof(ContentEditSelectionState));

            result.Model = this;

            result.MiddlePane = new DefaultView() { ViewID = "MainEditPane" };
            result.LeftPane = CreateEditorLeftPane();

            var stateTracker = new ListViewModel()
            {
                Owner = this,
                AllowDrop = false,
                AllowDrag = false,
                EnableVirtualization = false,
                ItemContainerStyleSelector = new ByKeyStyleSelector("EditableComponentSummaryListItemStyle"),
                AllowAddAndRemove = false,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled
            };
            // The tracker lists the editable components and forbids drag, drop, add and remove, so
            // the set of components stays fixed while editing.
            stateTracker.Model = GetEditableComponents(stateTracker);
            result.StateTracker = stateTracker;

            // All three buttons share command.ActionCommand and differ only in their
            // TransactionParameter. Save keeps the transaction open, Save and Exit ends it after
            // saving, and Exit Editing ends it without saving and shows a prompt.
            result.Commands = new ObservableList<object>()
            {
                new CommandView(command.ActionCommand)
                {
                    Parameter = new TransactionParameter(){EndTransaction = false, Save = true, ShowPrompt = false},
                    Name = @"Save",
                    Description = "Save",
                    Icon = new IconView( TransactionCommand.SaveIconKey)
                },
                new CommandView(command.ActionCommand)
                {
                    Parameter = new TransactionParameter(){EndTransaction = true, Save = true, ShowPrompt = false},
                    Name = @"Save and Exit",
                    Description = "Save and Exit",
                    Icon = new IconView( TransactionCommand.SaveIconKey)
                },
                new CommandView(command.ActionCommand)
                {
                    Parameter = new TransactionParameter(){EndTransaction = true, Save = false, ShowPrompt = true},
                    Name = @"Exit Editing",
                    Description = "Exit Editing",
                    Icon = new IconView( TransactionCommand.CancelIconKey)
                },

            };
            result.Owner = this;

            // ThingToEdit is already set by this point, so invalidating IsEditing now lets
            // bindings see it as true.
            IsEditingProperty.InvalidateProperty(this);

            return result;
        }


        protected virtual IWrapperViewModel CreateEditorLeftPane()
        {
            return new ScrollView();
        }

        /// <summary>
        /// Outside editing, an owning encounter reference view that has a model supplies the
        /// identity view. While editing, or when there is no such owner, the subclass's
        /// CreateIdentityView is used.
        /// </summary>
        protected ICreateSummary GetIdentityView()
        {
            if (IsEditing == false)
            {
                IEncounterObjectReferenceView ref_view = OwnershipHelpers.GetOwner<IEncounterObjectReferenceView>(this);

                if (ref_view != null && ref_view.Model != null)
                {
                    return ref_view.CreateModelIdentityView();
                }
            }

            return CreateIdentityView();
        }



        public virtual IHaveState GetEditHost()
        {
            var owner = OwnershipHelpers.GetOwner<ApplicationViewModel>(this);

            return AlviVik.XAMLUtilities.ViewModel.FindCurrentState<IEditableState>(owner);
        }

        public virtual void CommitChanges()
        {

            // Makes the edited object the current entry of the owning state tracker. It also sets
            // NewObjectCommited, which stops RevertChanges from removing a copy.
            if (ThingToEdit != null)
            {
                ((FilterableList)OwnershipHelpers.GetOwner<IHaveStateTracker>(this).StateTracker).CurrentState = ThingToEdit;

                NewObjectCommited = true;
            }
        }

        public virtual void RevertChanges()
        {
            // Only an uncommitted copy made by GetEditState, where ThingToEdit is not this, is
            // removed. It is taken from ParentList, or else from the global object list, matching
            // where it was added.
            if (ThingToEdit != null && ThingToEdit != this && NewObjectCommited == false)
            {
                //pop from list
                OwnershipHelpers.GetOwner<IHaveStateTracker>(this);

                if (ParentList != null)
                {
                    ParentList.Remove(ThingToEdit);
                }
                else
                {
                    ObjectReference<TModelType>.GetObjectList().Remove(ThingToEdit.Model);
                }
            }
        }

        public void Export(string filename)
        {
            Model.Export(filename);
        }

        public string DefaultFilename
        {
            get
            {
                return Model.DefaultFilename;
            }
        }

        public string DefaultExtension
        {
            get
            {
                return Model.DefaultExtension;
            }
        }

        /// <summary>
        /// Passed to SetWrapInTable by InitializeHost; subclasses override it to return false.
        /// </summary>
        protected virtual bool WrapInTable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Applies the table setting and the body font size for the given summary options, then
        /// returns the same section.
        /// </summary>
        public virtual Section InitializeHost(Section host, AlviVik.XAMLUtilities.SummaryOptions options)
        {
            FormattingHelpers.SetWrapInTable(host, WrapInTable);

            host.FontSize = Properties.Settings.Default.GetBodyFontSize(options);

            return host;
        }
    }
}
