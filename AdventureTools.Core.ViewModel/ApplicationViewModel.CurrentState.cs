namespace AdventureTools.Core.ViewModel
{
    using AlviVik.XAMLUtilities;
    using System.Windows.Controls;
    using System.Windows;

    public abstract partial class ApplicationViewModel
    {
        public bool HostState
        {
            get
            {
                return true;
            }
        }

        object _CurrentState;

        /// <summary>
        /// PassOldValue hands the previous state to OnCurrentStateChanged, which needs it to ask
        /// that state whether it may close and to restore it on refusal.
        /// </summary>
        [CallOnChangedMethod(PassOldValue = true), LazyAttribute]
        public object CurrentState
        {
            get
            {
                return CurrentStateProperty.GetPropertyValue(this, ref _CurrentState);
            }
            set
            {
                CurrentStateProperty.UpdatePropertyValue(this, ref _CurrentState, value);
            }
        }

        protected object CreateCurrentState()
        {
            return StartScreen;
        }

        bool _RevertingState;

        /// <summary>
        /// If the previous state hosts a current inner state, that inner state is asked to confirm
        /// closing. On success the old host's own current state is cleared. On refusal the old
        /// state is assigned back; that assignment raises this handler again, which then does
        /// nothing, so the rejected state is neither asked to close nor cleared.
        /// </summary>
        protected void OnCurrentStateChanged(object oldState)
        {
            if (!_RevertingState && (oldState is IHaveState confirmState) &&
                AlviVik.XAMLUtilities.ViewModel.FindCurrentState<IState>(confirmState) is IState innerState)
            {
                // Null means no save decision has been made yet; ConfirmClose may set it, and the
                // same value is passed along to nested confirmations.
                bool? save = null;
                if (innerState.ConfirmClose(ref save))
                {
                    confirmState.CurrentState = null;
                }
                else
                {
                    _RevertingState = true;
                    try
                    {
                        this.CurrentState = oldState;
                    }
                    finally
                    {
                        _RevertingState = false;
                    }
                }
            }
        }


        public static PropertyUpdatePropertyData CurrentStateProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ApplicationViewModel), "CurrentState");
        public static PropertyUpdatePropertyData FadeProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ApplicationViewModel), "Fade");
        public static PropertyUpdatePropertyData RightPaneContentProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ApplicationViewModel), "RightPaneContent");
    }
}
