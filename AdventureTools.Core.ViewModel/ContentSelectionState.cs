/*
 * Ties a three-pane editing screen to a selection source held in StateTracker, which becomes the
 * left pane host's model. The tracker's selection becomes this state's CurrentState, feeds the
 * middle pane and is shown in the application's info view, while setting CurrentState here writes
 * it back to the tracker. ContentEditSelectionState shows the selection in a scrollable edit view.
 * On close it saves or cancels through fixed command slots, then passes the answer to its owner
 * and base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVik.XAMLUtilities;
using System.Windows;
using System.Windows.Input;

namespace AdventureTools.Core.ViewModel
{
    public class ContentSelectionState : TriplePaneWithCommandsState, IHaveStateTracker, IHasIcon
    {
        public ContentSelectionState()
            : base()
        {
            ViewID = "ObjectEditor";
            StateHeader = "Object Editing";
        }

        public static PropertyUpdatePropertyData IconProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ContentSelectionState), "Icon");

        #region StateTracker
        private IHaveState stateTracker;
        [CallOnChangedMethod]
        [ListenForPropertyChanged("ListView", Weak = true)]
        [ListenForPropertyChanged("CurrentState", Weak = true)]
        public IHaveState StateTracker
        {
            get { return stateTracker; }
            set { this.UpdatePropertyValue("StateTracker", ref stateTracker, value); }
        }

        /// <summary>
        /// Returns the first wrapper view model in the tracker's underlying list whose Model equals
        /// the given object by ==, or null if none does. The tracker must be a FilterableList, or
        /// the cast throws.
        /// </summary>
        public IViewModel FindViewModel(object model)
        {
            return ((System.Collections.IEnumerable)((FilterableList)StateTracker).List.Model).OfType<IWrapperViewModel>().FirstOrDefault(vm => vm.Model == model);
        }

        protected override void AttachToOwner()
        {
            base.AttachToOwner();

            RightPane = this.GetOwner<ApplicationViewModel>().RightPaneContent;
        }

        protected void OnStateTrackerChanged()
        {
            // Needs a wrapper already in LeftPane, since LeftPaneHost is derived from it.
            LeftPaneHost.Model = StateTracker;
        }

        /// <summary>
        /// Paired by name with the ListView listener on StateTracker: a new list view selects its
        /// first item, or null when the list is empty or that item isn't an IWrapperViewModel.
        /// </summary>
        protected void StateTracker_ListViewChanged()
        {           
            var enumerable = StateTracker as IEnumerable<Object>;
            if (enumerable != null)
            {
                StateTracker.CurrentState = enumerable.FirstOrDefault() as IWrapperViewModel;
            }
        }

        /// <summary>
        /// These hiding properties read the base panes as IWrapperViewModel and give null for a
        /// pane of any other type; setting still goes through the base property so its change
        /// handling runs.
        /// </summary>
        protected new IWrapperViewModel LeftPane
        {
            get { return base.LeftPane as IWrapperViewModel; }
            set
            {
                base.LeftPane = value;
            }
        }

        protected new IWrapperViewModel MiddlePane
        {
            get { return base.MiddlePane as IWrapperViewModel; }
            set 
            {
                base.MiddlePane = value;
            }
        }

        protected new IWrapperViewModel RightPane
        {
            get { return base.RightPane as IWrapperViewModel; }
            set
            {
                base.RightPane = value;
            }
        }

        protected void StateTracker_CurrentStateChanged()
        {
            if (StateTracker != null)
            {
                base.CurrentState = StateTracker.CurrentState;

                if (MiddlePane != null)
                {
                    MiddlePaneHost.Model = GetMiddlePaneContent();
                }
                
                var app = this.GetOwner<ApplicationViewModel>();
                if(app != null)
                {
                    app.InfoView.ShowObject(StateTracker.CurrentState ?? this);
                }
            }
        }

        protected virtual Object GetMiddlePaneContent()
        {
            return StateTracker.CurrentState;
        }

        protected override void OnCurrentStateChanged()
        {
            base.OnCurrentStateChanged();
            if (StateTracker != null)
            {
                // Copies a CurrentState set on this state back to the tracker, the reverse of
                // StateTracker_CurrentStateChanged.
                StateTracker.CurrentState = CurrentState;
            }
        }
        #endregion 

        #region IHasIcon
        private object _Icon;
        public object Icon
        {
            get { return IconProperty.GetPropertyValue<object>(this, ref _Icon); }
            set { IconProperty.UpdatePropertyValue(this, ref _Icon, value); }
        }
	
        #endregion
    }

    public class ContentEditSelectionState : ContentSelectionState
    {
        protected override object GetMiddlePaneContent()
        {
            var v = new EditView(base.GetMiddlePaneContent());
            
            v.ViewID = "EditingRoot";

            return new ScrollView(v);
        }

        public override bool ConfirmClose(ref bool? save)
        {
            // A caller's answer is kept; only a null one prompts the user.
            save = save ??
                        PromptPopupView.ShowPrompt(
                            "Close",
                            "You are about to exit the editing area. Do you wish to save any unsaved changes?",
                            "Yes",
                            "No",
                            "Cancel"
                        );

            if (save == true)
            {
                // Moving keyboard focus away first makes a WPF control whose binding updates on
                // lost focus, such as a TextBox, push its pending text to the model before the
                // save runs.
                var focusedElement = Keyboard.FocusedElement as FrameworkElement;
                if (focusedElement != null)
                {
                    focusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                // The save command must sit at index 1 of Commands and the cancel command at index
                // 2, each as a CommandView; any other layout fails with a null reference.
                var saveCommand = Commands[1] as CommandView;
                saveCommand.Model.Execute(saveCommand.Parameter);
            }
            else if (save == false)
            {
                // The user has answered already: end the edit without the cancel button's own prompt.
                var cancelCommand = Commands[2] as CommandView;
                cancelCommand.Model.Execute(new TransactionParameter { EndTransaction = true });
            }

            // With a yes or no, the owning state and then the base class close with the same
            // answer; a null answer skips them and the method returns false.
            if (save != null && save.HasValue)
            {
                var owner = this.GetOwner<IState>();
                if (owner != null)
                {
                    owner.ConfirmClose(ref save);
                }
                base.ConfirmClose(ref save);
            }

            return save.HasValue;
        }
    }
}
