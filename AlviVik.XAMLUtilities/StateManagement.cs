/*
 * Implements state switching for view models: a host (IHaveState) holds a CurrentState, and states
 * (IState) can load asynchronously, confirm closing and expose a command view that asks their host
 * to switch to them. ChangeStateCommand drives a switch: it calls the target's PreLoad, and if the
 * state is then Loading it waits on PropertyChanged until Loading clears before assigning
 * CurrentState on its owning host. Changing a host's CurrentState deactivates the old IState and
 * activates the new one. The StateHost attached property passes the nearest hosting IHaveState
 * down the element tree, and TabbedStateView turns a list of states into tab buttons.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using AlviVik.XAMLUtilities;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// A generic host whose CurrentState is typed as TStateType; the shorter generic forms below
    /// fix the state, owner and model types to object in turn.
    /// </summary>
    public class BaseHaveState<TModelType, TOwnerType, TStateType> : ViewModelBase<TModelType, TOwnerType>, IHaveState
        where TModelType : class
        where TOwnerType : class
    {
        TStateType _CurrentState;
        ICommand _ChangeStateCommand;
        /// <summary>
        /// Defaults to true, so StateManagement's StateHost coercion accepts this host unless the
        /// flag is turned off.
        /// </summary>
        bool _HostState = true;
        public static PropertyUpdatePropertyData CurrentStateProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BaseHaveState), "CurrentState");
        public static PropertyUpdatePropertyData ChangeStateCommandProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BaseHaveState<TModelType, TOwnerType>), "ChangeStateCommand");
        public static PropertyUpdatePropertyData HostStateProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BaseHaveState<TModelType, TOwnerType>), "HostState");

        public BaseHaveState()
            : base()
        { }
        public BaseHaveState(TModelType model)
            : base(model)
        { }

        #region Methods

        [CallOnChangedMethod(PassOldValue=true)]
        public TStateType CurrentState
        {
            get => CurrentStateProperty.GetPropertyValue<TStateType>(this, ref _CurrentState);
            set => CurrentStateProperty.UpdatePropertyValue(this, ref _CurrentState, value);
        }

        /// <summary>
        /// Object-typed accessors for callers that don't know TStateType. SetCurrentState casts, so
        /// a value of another type throws InvalidCastException, and null throws when TStateType is
        /// a value type.
        /// </summary>
        public object GetCurrentState()
        {
            return CurrentState;
        }

        public void SetCurrentState(object state)
        {
            CurrentState = (TStateType)state;
        }

        /// <summary>
        /// Deactivates the previous state before activating the new one, then runs the
        /// parameterless hook. Either side is skipped when it isn't an IState; e.g. switching from
        /// null to a state only activates.
        /// </summary>
        public virtual void OnCurrentStateChanged(Object old_value)
        {
            IState old_state = old_value as IState;
            if (old_state != null)
                old_state.OnStateDeactivate();

            IState new_state = CurrentState as IState;
            if (new_state != null)
                new_state.OnStateActivate();

            OnCurrentStateChanged();
        }

        /// <summary>
        /// Override point for subclasses; TabbedStateView uses it to push the new state into its
        /// model.
        /// </summary>
        public virtual void OnCurrentStateChanged()
        {
        }

        #region Commands

        [OwnedObject, LazyAttribute, NameObject]
        public ICommand ChangeStateCommand
        {
            get => ChangeStateCommandProperty.GetPropertyValue<ICommand>(this, ref _ChangeStateCommand);
            set => ChangeStateCommandProperty.UpdatePropertyValue(this, ref _ChangeStateCommand, value);
        }

        /// <summary>
        /// Returns a new command on every call; nothing here caches it.
        /// </summary>
        public ICommand CreateChangeStateCommand()
        {
            return new ChangeStateCommand();
        }

        #endregion

        #endregion

        #region Properties

        public bool HostState
        {
            get => HostStateProperty.GetPropertyValue<bool>(this, ref _HostState);
            set => HostStateProperty.UpdatePropertyValue(this, ref _HostState, value);
        }

        /// <summary>
        /// Explicit interface members route through the typed CurrentState, so both paths share the
        /// same change handling and cast rules.
        /// </summary>
        object IHaveState.CurrentState
        {
            get
            {
                return CurrentState;
            }
            set
            {
                CurrentState = (TStateType)value;
            }
        }
        #endregion
    }

    public class BaseHaveState<TModelType, TOwnerType> : BaseHaveState<TModelType, TOwnerType, object>
        where TModelType : class
        where TOwnerType : class
    {
        public BaseHaveState()
            : base()
        {
        }

        public BaseHaveState(TModelType model)
            : base(model)
        {
        }
    }

    public class BaseHaveState<TModelType> : BaseHaveState<TModelType, object>
        where TModelType : class
    {
        public BaseHaveState()
            : base()
        { }
        public BaseHaveState(TModelType model)
            : base(model)
        { }
    }

    public class BaseHaveState : BaseHaveState<object>
    {
        public BaseHaveState()
            : base()
        { }

        public BaseHaveState(object model)
            : base(model)
        { }
    }

    /// <summary>
    /// Base for a state: a view model carrying a header, a description and Loading/Loaded flags,
    /// which ChangeStateCommand checks before switching to it.
    /// </summary>
    public class StateBase<TModelType, TOwnerType> : ViewModelBase<TModelType, TOwnerType>, IState
        where TModelType: class
        where TOwnerType: class
    {
        public static PropertyUpdatePropertyData StateDescriptionProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(StateBase), "StateDescription");
        public static PropertyUpdatePropertyData LoadedProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(StateBase), "Loaded");

        string _StateDescription;
        string stateHeader;
        bool loading;
        bool _Loaded;

        public StateBase(TModelType model) : base(model)
        {
        }

        public StateBase() : this(null)
        { }

        public string StateDescription
        {
            get => StateDescriptionProperty.GetPropertyValue<string>(this, ref _StateDescription);
            set => StateDescriptionProperty.UpdatePropertyValue(this, ref _StateDescription, value);
        }

        public string StateHeader
        {
            get => stateHeader;

            set => this.UpdatePropertyValue("StateHeader", ref stateHeader, value);
        }

        [CallOnChangedMethod]
        public bool Loading
        {
            get => loading;
            set => this.UpdatePropertyValue("Loading", ref loading, value);
        }

        public bool Loaded
        {
            get => LoadedProperty.GetPropertyValue<bool>(this, ref _Loaded);
            set => LoadedProperty.UpdatePropertyValue<bool>(this, ref _Loaded, value);
        }

        /// <summary>
        /// SuspendPurge is one static flag, so it follows whichever state last changed Loading; it
        /// is true while that state loads.
        /// </summary>
        protected void OnLoadingChanged()
        {
            WeakEventHelpers.SuspendPurge = Loading;
        }

        /// <summary>
        /// Runs creator on a thread-pool thread through delegate BeginInvoke; Loaded and then
        /// Loading are set on the main window's dispatcher when it finishes. An exception from
        /// creator leaves Loaded false and is rethrown there after Loading is cleared.
        /// </summary>
        protected void Load(Action creator)
        {
            // Set before the work starts, so a PreLoad that calls Load leaves the state Loading,
            // which makes ChangeStateCommand defer the switch.
            Loading = true;
            // Captured on the calling thread: the callback runs on a pool thread, where
            // Application.MainWindow can't be read.
            Dispatcher dispatcher = Application.Current.MainWindow.Dispatcher;
            AsyncCallback callback = new AsyncCallback((ar) => dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // EndInvoke rethrows any exception from creator, which skips setting
                        // Loaded.
                        creator.EndInvoke(ar);
                        Loaded = true;
                    }
                    finally
                    {
                        Loading = false;
                    }
                })));

            creator.BeginInvoke(callback, null);
        }

        /// <summary>
        /// By default closing is allowed and save is left unchanged.
        /// </summary>
        public virtual bool ConfirmClose(ref bool? save)
        {
            return true;
        }

        /// <summary>
        /// Called by ChangeStateCommand before it checks Loading; an override can start Load here
        /// to make the switch wait.
        /// </summary>
        public virtual void PreLoad()
        { }

        /// <summary>
        /// Builds a new CommandView on every read, bound to the owning host's ChangeStateCommand
        /// with this state as its parameter; Description falls back to StateHeader when no
        /// description is set.
        /// </summary>
        public virtual CommandView ChangeState
        {
            get
            {
                object icon = null;
                IHasIcon iconModel = this as IHasIcon;
                if (iconModel != null)
                    icon = iconModel.Icon;

                IHaveState state = this.GetOwner<IHaveState>();
                return new CommandView(state.ChangeStateCommand)
                {
                    Parameter = this,
                    Name = this.StateHeader,
                    Description = this.StateDescription ?? this.StateHeader,
                    Icon = icon,
                };
            }
        }

        public virtual void OnStateActivate()
        { }

        public virtual void OnStateDeactivate()
        { }
    }

    public class StateBase : StateBase<object, object>
    {
        #region Constructors

        public StateBase()
            : this(null)
        { }

        public StateBase(object model)
            : base(model)
        { }

        #endregion
    }

    /// <summary>
    /// A state that is itself a host of sub-states, switching them with its own ChangeStateCommand
    /// created in the constructor.
    /// </summary>
    public class BaseStateWithState : StateBase, IHaveState
    {
        object currentState;
        ICommand changeStateCommand;

        public BaseStateWithState()
        {
            ChangeStateCommand = new ChangeStateCommand();
        }

        [CallOnChangedMethod]
        public object CurrentState
        {
            get
            {
                // While the field is null, every read calls PopulateDefaultCurrentState; the base
                // hook sets nothing, so the value stays null until a subclass fills it.
                if (currentState == null)
                    PopulateDefaultCurrentState();

                return currentState;
            }
            set { this.UpdatePropertyValue("CurrentState", ref currentState, value); }
        }

        /// <summary>
        /// Always hosts, so StateHost coercion stops at this object.
        /// </summary>
        public bool HostState
        {
            get { return true; }
        }

        /// <summary>
        /// Closing defers to the current sub-state when it is an IState; otherwise the base answer,
        /// true, applies.
        /// </summary>
        public override bool ConfirmClose(ref bool? save)
        {
            IState state = CurrentState as IState;
            if (state != null)
                return state.ConfirmClose(ref save);

            return base.ConfirmClose(ref save);
        }

        protected virtual void PopulateDefaultCurrentState()
        {
        }

        /// <summary>
        /// Reading CurrentState here can itself run PopulateDefaultCurrentState. A current state
        /// that isn't an IViewModel is passed to the popup as null.
        /// </summary>
        protected virtual void OnCurrentStateChanged()
        {
            if (CurrentState != null)
                InfoPopupView.ShowInfoPopup(CurrentState as IViewModel);
        }

        #region Commands

        [OwnedObject]
        public ICommand ChangeStateCommand
        {
            get { return changeStateCommand; }
            private set { this.UpdatePropertyValue("ChangeStateCommand", ref changeStateCommand, value); }
        }

        #endregion
    }

    /// <summary>
    /// Switches its owner host to the parameter, deferring the switch while the target state is
    /// still loading.
    /// </summary>
    public class ChangeStateCommand : CommandBase<object>
    {
        bool loadingState;

        public bool LoadingState
        {
            get { return loadingState; }
            set { this.UpdatePropertyValue("LoadingState", ref loadingState, value); }
        }

        protected override void ExecuteOverride(object parameter)
        {
            // While a deferred switch is pending, further executions are dropped, not queued.
            if (LoadingState)
                return;

            // Only IState targets get PreLoad and the loading check; any other parameter, null
            // included, is assigned at once below.
            IState state = parameter as IState;
            if (state != null)
            {
                state.PreLoad();
                if (state.Loading)
                {
                    state.PropertyChanged += state_PropertyChanged;
                    LoadingState = true;

                    return;
                }
            }

            this.GetOwner<IHaveState>().CurrentState = parameter;
        }

        void state_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            
            // Only the Loading notification matters; the handler stays attached until Loading
            // turns false.
            if (e.PropertyName != "Loading")
                return;

            IState state = sender as IState;
            if (state != null)
            {
                if (!state.Loading)
                {
                    // Unsubscribes first so each deferred switch completes once. The switch
                    // happens whether or not Loaded was set, and the host is looked up from this
                    // command's owner now, not at execution time.
                    state.PropertyChanged -= state_PropertyChanged;
                    LoadingState = false;
                    this.GetOwner<IHaveState>().CurrentState = sender;
                }
            }
        }
    }

    /// <summary>
    /// Attached properties that pass their values down the element tree through value inheritance;
    /// a StateHost value is coerced to the nearest object that actually hosts states.
    /// </summary>
    public static class StateManagement
    {
        // Using a DependencyProperty as the backing store for StateHost.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty StateHostProperty =
            DependencyProperty.RegisterAttached("StateHost", typeof(IHaveState), typeof(StateManagement),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, null, CoerceStateHost));

        // Using a DependencyProperty as the backing store for IsInsideSelection.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsInsideSelectionProperty =
            DependencyProperty.RegisterAttached("IsInsideSelection", typeof(bool), typeof(StateManagement),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public static IHaveState GetStateHost(DependencyObject obj)
        {
            return (IHaveState)obj.GetValue(StateHostProperty);
        }

        public static void SetStateHost(DependencyObject obj, IHaveState value)
        {
            obj.SetValue(StateHostProperty, value);
        }

        /// <summary>
        /// Keeps the value if its HostState is true; otherwise asks GetOwner for an IHaveState
        /// whose HostState is true. Anything that isn't an IHaveState becomes null. E.g. a host
        /// with HostState false resolves to its nearest hosting owner.
        /// </summary>
        static IHaveState CoerceStateHost(DependencyObject d, object newValue)
        {
            IHaveState state = newValue as IHaveState;
            return state != null ?
                state.HostState ? state :
                state.GetOwner<IHaveState>(x => x.HostState) : null;
        }

        public static bool GetIsInsideSelection(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsInsideSelectionProperty);
        }

        public static void SetIsInsideSelection(DependencyObject obj, bool value)
        {
            obj.SetValue(IsInsideSelectionProperty, value);
        }
    }

    /// <summary>
    /// A host whose states are shown as tab buttons, with the current state displayed through a
    /// wrapper view model.
    /// </summary>
    public class TabbedStateView : BaseHaveState<IWrapperViewModel>
    {
        ObservableList<Object> states;
        ObservableList<CommandView> changeStateCommands;

        public TabbedStateView()
        {
        }

        public TabbedStateView(IWrapperViewModel model) : base(model)
        {
        }

        /// <summary>
        /// Supplies a DefaultView as the wrapper model when none is given.
        /// </summary>
        public override IWrapperViewModel CreateModel()
        {
            return new DefaultView();
        }

        [OwnedList(Weak=true)]
        public ObservableList<Object> States
        {
            get
            {
                // Created on first read through the setter, so the change notification fires.
                if (states == null)
                    States = new ObservableList<object>();
                return states;
            }
            set
            {
                this.UpdatePropertyValue("States", ref states, value);
            }
        }

        public override void OnCurrentStateChanged()
        {
            // The wrapper model shows whatever object is current, whether it is an IState or not.
            Model.Model = CurrentState;

            base.OnCurrentStateChanged();
        }

        public ObservableList<CommandView> ChangeStateCommands
        {
            get
            {
                // Built once, from the States list that is current at first read. Each item maps
                // to a CommandView, and IState items supply their own ChangeState view.
                if (changeStateCommands == null)
                    ChangeStateCommands = States.Transform<CommandView>(
                        (obj, oldView) =>
                        {
                            CommandView commandView;
                            IState state = obj as IState;
                            if (state != null)
                                commandView = state.ChangeState;
                            else
                            {
                                object icon = (obj is IHasIcon) ? (obj as IHasIcon).Icon : null;

                                commandView = new CommandView(this.ChangeStateCommand)
                                    {
                                        Icon = icon,
                                        Parameter = obj,
                                        Name = obj.GetName(),
                                        Description = obj.GetDescription(),
                                        ViewID = "ChangeState",
                                        Owner = obj
                                    };
                            }
                            // Every view, including one supplied by an IState, is tagged
                            // TabButton, replacing the ChangeState ViewID set above.
                            commandView.ViewID = "TabButton";
                            return commandView;
                        }, (command, oldValue) => (command.Parameter as INamedObject));
                return changeStateCommands;
            }
            set
            {
                this.UpdatePropertyValue("ChangeStateCommands", ref changeStateCommands, value);
            }
        }
    }
}
