/*
 * Exposes an enumerable Model to WPF as an items control with add, delete, edit, reset and
 * context-menu commands. The constructors store the items and copy the static default view
 * creator. OnModelChanged then drops the cached collection view and points the add and delete
 * commands at the new list. View builds and wires a fresh control on every read, and GridViewModel
 * overrides it to install a GridView. Most properties go through static PropertyUpdateData
 * descriptors or UpdatePropertyValue, so changes raise notifications. Enumeration, Reset and
 * SameAfterReset work through the ICollectionView in ListView, not the raw Model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Linq;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Using this class, you can easily expose a list to WPF as a list view.
    /// </summary>
    public class ListViewModel : BaseHaveState, ICanReset, ISupportInfo, IOwnedObject, INotifyPropertyChanged, INamedObject, IEnumerable<object>, IEnumerable
    {
        #region Constructor

        /// <summary>
        /// Chains through (name, list) to the items constructor with nulls, so Model is null,
        /// ViewCreator gets the default creator, and ViewID and Name are null.
        /// </summary>
        public ListViewModel() : this(null, null) { }
        public ListViewModel(string name) : this(name, null) { }
        /// <summary>
        /// The items constructor runs first, setting Model and ViewCreator. Only then are ViewID
        /// and Name both set from the same string.
        /// </summary>
        public ListViewModel(string name, IEnumerable list) : this(list)
        {
            ViewID = name;
            Name = name;
        }

        #endregion

        #region Backing Fields

        /// <summary>
        /// Raised by OnSelectedItemChanged with this instance as sender and a new empty EventArgs.
        /// </summary>
        public event EventHandler SelectedItemChanged;
        private object _SelectedItem;
        public static PropertyUpdatePropertyData SelectedItemProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModel), "SelectedItem");

        /// <summary>
        /// Static and shared by every instance, but each instance copies it into ViewCreator in its
        /// constructor. Replacing it later only affects models constructed afterwards.
        /// </summary>
        public static Func<ItemsControl> DefaultViewCreator { get; set; }
        private Brush background = Brushes.Transparent;
        private bool enableVirtualization = true;
        private System.Windows.Controls.ItemsPanelTemplate _ItemsPanel;
        public static PropertyUpdatePropertyData ItemsPanelProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModel), "ItemsPanel");
        private string name;
        private ICollectionView _ListView;
        /// <summary>
        /// GridViewModel adds a changed callback to this descriptor in its static constructor, so
        /// ListView changes also reach that subclass.
        /// </summary>
        public static PropertyUpdatePropertyData ListViewProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModel), "ListView");
        private bool allowDrop;
        private bool allowDrag;
        private string displayMemberPath;
        private StyleSelector itemContainerStyleSelector;
        private ScrollBarVisibility horizontalScrollBarVisibility = ScrollBarVisibility.Auto;
        private Func<ItemsControl> viewCreator;
        private DeleteCommand _OriginalDeleteCommand;
        public static PropertyUpdatePropertyData OriginalDeleteCommandProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModel), "OriginalDeleteCommand");
        private INamedCommand _DeleteCommand;
        public static PropertyUpdatePropertyData DeleteCommandProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModel), "DeleteCommand");
        private CommandView _DeleteCommandView;
        public static PropertyUpdatePropertyData DeleteCommandViewProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModel), "DeleteCommandView");

        private AddCommand _OriginalAddCommand;
        public static PropertyUpdatePropertyData OriginalAddCommandProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModel), "OriginalAddCommand");
        private ITransactionCommand _AddCommand;
        public static PropertyUpdatePropertyData AddCommandProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModel), "AddCommand");
        private CommandView _AddCommandView;
        public static PropertyUpdatePropertyData AddCommandViewProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModel), "AddCommandView");

        private ITransactionCommand editCommand;
        private ITransactionCommand editCopyCommand;
        /// <summary>
        /// Created eagerly, unlike the item command list, so Commands is never null until something
        /// assigns null.
        /// </summary>
        private ObservableList<object> commands = new ObservableList<object>();

        private ObservableList<CommandView> itemCommands;
        /// <summary>
        /// Resource key, not a Style; View resolves it with SetResourceReference so a later change
        /// to the resource is picked up.
        /// </summary>
        private object styleKey = "ListViewModelStyle";

        private System.Windows.Input.ICommand defaultCommand;

        private bool allowAdd = true;
        private bool allowRemove = true;

        public static PropertyUpdatePropertyData AllowResetProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModel), "AllowReset");
        /// <summary>
        /// Defaults to true, so the reset command is shown unless turned off.
        /// </summary>
        private bool _AllowReset = true;
        private CommandView _ResetCommand;
        public static PropertyUpdatePropertyData ResetCommandProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModel), "ResetCommand");
        public static PropertyUpdatePropertyData SameAfterResetProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModel), "SameAfterReset");
        private string _ResetConfirmationString;
        public static PropertyUpdatePropertyData ResetConfirmationStringProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModel), "ResetConfirmationString");

        private object _InfoObject;
        public static PropertyUpdatePropertyData InfoObjectProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModel), "InfoObject");

        #endregion

        #region Constructors
        /// <summary>
        /// Model is assigned before ViewCreator, and ViewCreator takes whatever DefaultViewCreator
        /// holds at this moment.
        /// </summary>
        public ListViewModel(IEnumerable items)
        {
            Model = items;
            ViewCreator = DefaultViewCreator;
        }

        static ListViewModel()
        {
            // Registers a weak collection-changed listener store on ModelProperty for this type,
            // then installs the default creator that makes a ContentItemsControl.
            ModelProperty.AddPropertyStores(typeof(ListViewModel), new ListenForCollectionChangedAttribute() { Weak = true });
            DefaultViewCreator = () => new ContentItemsControl();
        }
        #endregion

        #region Properties

        /// <summary>
        /// The attribute names OnSelectedItemChanged, which forwards the change to the plain .NET
        /// event.
        /// </summary>
        [ListenForPropertyChanged(MethodName = nameof(OnSelectedItemChanged))]
        public object SelectedItem
        {
            get { return SelectedItemProperty.GetPropertyValue(this, ref _SelectedItem); }
            set { SelectedItemProperty.UpdatePropertyValue(this, ref _SelectedItem, value); }
        }

        /// <summary>
        /// Checks for subscribers first because invoking a null delegate would throw.
        /// </summary>
        public void OnSelectedItemChanged()
        {
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// After any change to the list's contents, SameAfterReset is invalidated so bindings
        /// re-read whether the list is now empty.
        /// </summary>
        protected void Model_CollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SameAfterResetProperty.InvalidateProperty(this);
        }

        /// <summary>
        /// The base handler runs first. ListView is then cleared so the old collection view, built
        /// over the previous Model, is not reused.
        /// </summary>
        protected override void OnModelChanged(object oldValue)
        {
            base.OnModelChanged(oldValue);
            ListView = null;
            // Both commands get ListView if it is an IList, otherwise Model if that is an IList,
            // otherwise null.
            OriginalDeleteCommand.List = ListView as IList ?? Model as IList;
            OriginalAddCommand.List = ListView as IList ?? Model as IList;
        }

        /// <summary>
        /// The background to put behind the list(s)
        /// </summary>
        public Brush Background
        {
            get { return background; }
            set { this.UpdatePropertyValue(nameof(Background), ref background, value); }
        }

        public System.Windows.Controls.ItemsPanelTemplate ItemsPanel
        {
            get { return ItemsPanelProperty.GetPropertyValue(this, ref _ItemsPanel); }
            set { ItemsPanelProperty.UpdatePropertyValue(this, ref _ItemsPanel, value); }
        }

        [NameObject]
        public string Name
        {
            get { return name; }
            set { this.UpdatePropertyValue(nameof(Name), ref name, value); }
        }

        /// <summary>
        /// Does nothing until a collection view exists. A filter is applied only if the view has
        /// none yet, so once a filter is set, later calls only refresh and ignore the filter passed
        /// in. A null filter argument leaves the view's filter null.
        /// </summary>
        public void Refresh(IFilter filter)
        {

            if (ListViewInitialized)
            {
                if (ListView.Filter == null)
                {
                    ListView.Filter = filter?.GetFilter();
                }
                ListView.Refresh();
            }
        }
        /// <summary>
        /// Reading this goes through the descriptor; code that must not cause work uses
        /// ListViewInitialized instead.
        /// </summary>
        [Lazy]
        public ICollectionView ListView
        {
            get { return ListViewProperty.GetPropertyValue(this, ref _ListView); }
            set { ListViewProperty.UpdatePropertyValue(this, ref _ListView, value); }
        }

        public virtual ICollectionView CreateListView()
        {
            // GetDefaultView returns the same view for the same collection everywhere in WPF. A
            // filter or sort set here is therefore seen by any other binding to that collection's
            // default view.
            return SlowOperationHelper.Instance.DoPossiblySlowAction("Creating a ListView", () => CollectionViewSource.GetDefaultView(Model));
        }

        /// <summary>
        /// Tests the backing field directly, not the property, so checking never goes through the
        /// ListView getter.
        /// </summary>
        public bool ListViewInitialized => _ListView != null;

        private void ListView_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Indicates whether or not to prompt when "delete" is pressed
        /// </summary>
        public bool PromptForDelete
        {
            // Not stored here: the value lives on OriginalDeleteCommand, and setting it raises no
            // change notification from this object.
            get { return OriginalDeleteCommand.Prompt; }
            set { OriginalDeleteCommand.Prompt = value; }
        }

        /// <summary>
        /// Indicates whether or not to enable drop in the view
        /// </summary>
        public bool AllowDrop
        {
            get { return allowDrop; }
            set { this.UpdatePropertyValue(nameof(AllowDrop), ref allowDrop, value); }
        }

        /// <summary>
        /// Indicates whether or not to enable dragging in the view
        /// </summary>
        public bool AllowDrag
        {
            get { return allowDrag; }
            set { this.UpdatePropertyValue(nameof(AllowDrag), ref allowDrag, value); }
        }

        /// <summary>
        /// Indicates whether or not virtualization should be enabled
        /// </summary>
        public bool EnableVirtualization
        {
            get { return enableVirtualization; }
            set { this.UpdatePropertyValue(nameof(EnableVirtualization), ref enableVirtualization, value); }
        }

        /// <summary>
        /// The display member path for objects in the list. Leave as null if you're using a complex template.
        /// </summary>
        public string DisplayMemberPath
        {
            get { return displayMemberPath; }
            set { this.UpdatePropertyValue(nameof(DisplayMemberPath), ref displayMemberPath, value); }
        }

        /// <summary>
        /// The style selector for items
        /// </summary>
        public StyleSelector ItemContainerStyleSelector
        {
            get { return itemContainerStyleSelector; }
            set { this.UpdatePropertyValue(nameof(ItemContainerStyleSelector), ref itemContainerStyleSelector, value); }
        }

        [DependentProperty(nameof(View))]
        public Func<ItemsControl> ViewCreator
        {
            get { return viewCreator; }
            set { this.UpdatePropertyValue(nameof(ViewCreator), ref viewCreator, value); }
        }

        /// <summary>
        /// Indicates whether or not there is a horizontal scroll bar
        /// </summary>
        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get { return horizontalScrollBarVisibility; }
            set { this.UpdatePropertyValue(nameof(HorizontalScrollBarVisibility), ref horizontalScrollBarVisibility, value); }
        }

        /// <summary>
        /// The delete command to provide
        /// </summary>
        [Lazy]
        [OwnedObject]
        public DeleteCommand OriginalDeleteCommand
        {
            get { return OriginalDeleteCommandProperty.GetPropertyValue(this, ref _OriginalDeleteCommand); }
            set { OriginalDeleteCommandProperty.UpdatePropertyValue(this, ref _OriginalDeleteCommand, value); }
        }

        /// <summary>
        /// The delete command to provide
        /// </summary>
        [OwnedObject(Weak = true), CallOnChangedMethod]
        [DependentProperty(nameof(DeleteCommandView))]
        [Lazy]
        public INamedCommand DeleteCommand
        {
            get { return DeleteCommandProperty.GetPropertyValue(this, ref _DeleteCommand); }
            set { DeleteCommandProperty.UpdatePropertyValue(this, ref _DeleteCommand, value); }
        }

        /// <summary>
        /// Clears the cached command view so it no longer wraps the previous delete command.
        /// </summary>
        protected void OnDeleteCommandChanged()
        {
            DeleteCommandView = null;
        }

        /// <summary>
        /// Creates the default delete command
        /// </summary>
        protected INamedCommand CreateDeleteCommand()
        {
            // Returns the same object as OriginalDeleteCommand, not a copy. Setting Prompt or List
            // on one is seen through the other until DeleteCommand is replaced.
            return OriginalDeleteCommand;
        }

        /// <summary>
        /// The view model for the delete command to provide
        /// </summary>
        [OwnedObject]
        [Lazy]
        public CommandView DeleteCommandView
        {
            get { return DeleteCommandViewProperty.GetPropertyValue(this, ref _DeleteCommandView); }
            set { DeleteCommandViewProperty.UpdatePropertyValue(this, ref _DeleteCommandView, value); }
        }

        protected CommandView CreateDeleteCommandView()
        {
            // Unlike the add command view, this one sets UseOwnerStateParameter, so the delete
            // acts on the owner's current state.
            return new CommandView(DeleteCommand) { UseOwnerStateParameter = true };
        }

        /// <summary>
        /// The add command to provide
        /// </summary>
        [Lazy]
        public AddCommand OriginalAddCommand
        {
            get { return OriginalAddCommandProperty.GetPropertyValue(this, ref _OriginalAddCommand); }
            set { OriginalAddCommandProperty.UpdatePropertyValue(this, ref _OriginalAddCommand, value); }
        }

        /// <summary>
        /// The add command to provide
        /// </summary>
        [DependentProperty(nameof(AddCommandView))]
        [OwnedObject(Weak = true)]
        [Lazy,CallOnChangedMethod]
        public ITransactionCommand AddCommand
        {
            get { return AddCommandProperty.GetPropertyValue(this, ref _AddCommand); }
            set { AddCommandProperty.UpdatePropertyValue(this, ref _AddCommand, value); }
        }

        /// <summary>
        /// Clears the cached command view so it no longer wraps the previous add command.
        /// </summary>
        protected void OnAddCommandChanged()
        {
            AddCommandView = null;
        }

        /// <summary>
        /// Creates the default add command
        /// </summary>
        protected ITransactionCommand CreateAddCommand()
        {
            // Returns the same object as OriginalAddCommand, so the list assigned in
            // OnModelChanged is the one it adds to.
            return OriginalAddCommand;
        }

        /// <summary>
        /// The view model for the add command to provide
        /// </summary>
        [OwnedObject]
        [Lazy]
        public CommandView AddCommandView
        {
            get { return AddCommandViewProperty.GetPropertyValue(this, ref _AddCommandView); }
            set { AddCommandViewProperty.UpdatePropertyValue(this, ref _AddCommandView, value); }
        }

        /// <summary>
        /// Plain wrapper around AddCommand, without the owner state parameter the delete view uses.
        /// </summary>
        protected CommandView CreateAddCommandView()
        {
            return new CommandView(AddCommand);
        }

        /// <summary>
        /// The command to edit the selected object
        /// </summary>
        [OwnedObject]
        public ITransactionCommand EditCommand
        {
            // Created on first read through the setter rather than the field, so the new command
            // goes through UpdatePropertyValue like any assigned one.
            get
            {
                if (editCommand == null)
                {
                    EditCommand = new EditCommand();
                }
                return editCommand;
            }
            set { this.UpdatePropertyValue(nameof(EditCommand), ref editCommand, value); }
        }

        /// <summary>
        /// The command to edit a copy of the selected object
        /// </summary>
        [OwnedObject]
        public ITransactionCommand EditCopyCommand
        {
            get
            {
                // A separate EditCommand with CreateCopy set, so it edits a copy of the selection
                // instead of the item itself.
                if (editCopyCommand == null)
                {
                    EditCopyCommand = new EditCommand
                    {
                        CreateCopy = true,
                        Name = "Edit a Copy",
                        Description = "Create and edit a Copy",
                        Icon = new IconView(StandardIconKeys.EditCopyIconKey)
                    };
                }
                return editCopyCommand;
            }
            set { this.UpdatePropertyValue(nameof(EditCopyCommand), ref editCopyCommand, value); }
        }

        /// <summary>
        /// Other commands to include in the context menu
        /// </summary>
        [OwnedList]
        public ObservableList<object> Commands
        {
            get { return commands; }
            set { this.UpdatePropertyValue(nameof(Commands), ref commands, value); }
        }

        /// <summary>
        /// The style to apply to this object
        /// </summary>
        public object StyleKey
        {
            get { return styleKey; }
            set { this.UpdatePropertyValue(nameof(StyleKey), ref styleKey, value); }
        }

        /// <summary>
        /// Returns the view associated with these list settings
        /// </summary>
        public virtual ItemsControl View
        {
            // Each read builds a new control with its own context menu and double-click handler,
            // so callers should keep the result rather than read View repeatedly. Returns null
            // when ViewCreator is null.
            get
            {
                if (ViewCreator != null)
                {
                    var view = ViewCreator();
                    // Gives the control a non-zero height even when the list is empty.
                    view.MinHeight = 20.0;

                    view.DataContext = this;
                    view.SetResourceReference(FrameworkElement.StyleProperty, StyleKey);
                    // Registers this model as the state host for the control only when HostState
                    // is set.
                    if (HostState)
                    {
                        StateManagement.SetStateHost(view, this);
                    }
                    // The context menu gets its own DataContext because a WPF context menu is not
                    // part of the control's visual tree and would not inherit it.
                    ContextMenu contextMenu = new ContextMenu { DataContext = this };
                    contextMenu.SetResourceReference(FrameworkElement.StyleProperty, "ListViewContextMenuStyle");
                    view.ContextMenu = contextMenu;
                    // A double-click on an item runs the default command on the current item.
                    view.MouseDoubleClick += (sender, e) =>
                    {
                        // Runs only when there is a current state, the click landed inside an item
                        // container and the command allows it. A double-click on empty space below
                        // the items finds no container, so nothing runs.
                        if (CurrentState != null && ItemsControl.ContainerFromElement(view, e.OriginalSource as DependencyObject) != null && DefaultCommand?.CanExecute(CurrentState) == true)
                        {
                            DefaultCommand.Execute(CurrentState);
                        }
                    };
                    return view;
                }
                return null;
            }
        }

        /// <summary>
        /// Contains the collection of item commands
        /// </summary>
        public ObservableList<CommandView> ItemCommands
        {
            // Created on first read through the setter, so it is never null when read unless null
            // is assigned.
            get
            {
                if (itemCommands == null)
                {
                    ItemCommands = new ObservableList<CommandView>();
                }
                return itemCommands;
            }
            set { this.UpdatePropertyValue(nameof(ItemCommands), ref itemCommands, value); }
        }

        /// <summary>
        /// Specifies the default command to execute when a list view item is double clicked
        /// </summary>
        public ICommand DefaultCommand
        {
            get { return defaultCommand; }
            set { this.UpdatePropertyValue(nameof(DefaultCommand), ref defaultCommand, value); }
        }

        /// <summary>
        /// Indicates whether or not to allow additing
        /// </summary>
        public bool AllowAdd
        {
            get { return allowAdd; }
            set { this.UpdatePropertyValue(nameof(AllowAdd), ref allowAdd, value); }
        }

        /// <summary>
        /// Indicates whether or not to allow remove
        /// </summary>
        public bool AllowRemove
        {
            get { return allowRemove; }
            set { this.UpdatePropertyValue(nameof(AllowRemove), ref allowRemove, value); }
        }

        /// <summary>
        /// Indicates whether to show the reset command
        /// </summary>
        public bool AllowReset
        {
            get { return AllowResetProperty.GetPropertyValue(this, ref _AllowReset); }
            set { AllowResetProperty.UpdatePropertyValue(this, ref _AllowReset, value); }
        }

        /// <summary>
        /// Indicates whether or not allow both add and remove
        /// </summary>
        public bool AllowAddAndRemove
        {
            // Write-only shortcut: it sets AllowAdd and AllowRemove to the same value and cannot
            // be read back.
            set
            {
                AllowAdd = value;
                AllowRemove = value;
            }
        }

        /// <summary>
        /// The command to reset the list, if applicable
        /// </summary>
        [Lazy]
        [OwnedObject]
        public CommandView ResetCommand
        {
            get { return ResetCommandProperty.GetPropertyValue(this, ref _ResetCommand); }
            set { ResetCommandProperty.UpdatePropertyValue(this, ref _ResetCommand, value); }
        }

        /// <summary>
        /// Creates the default reset command
        /// </summary>
        protected CommandView CreateResetCommand()
        {
            // The reset command gets this model as Owner, which is how it reaches Reset and the
            // confirmation text.
            return new CommandView(new ResetCommand() { Owner = this });
        }

        /// <summary>
        /// Removes through the collection view, one item at a time from index 0, until the view is
        /// empty. Items a filter hides are not removed. If ListView is not a ListCollectionView,
        /// for example a view over a non-list source, nothing is removed.
        /// </summary>
        public void Reset()
        {
            var list = ListView as ListCollectionView;
            while (list != null && !list.IsEmpty)
            {
                list.RemoveAt(0);
            }
        }

        public bool SameAfterReset
        {
            // True only for a ListCollectionView with no visible items. Any other kind of view
            // reports false even when empty.
            get { return ListView is ListCollectionView && (ListView as ListCollectionView).Count == 0; }
        }

        public string ResetDescription => "Clear List";

        [Lazy]
        public string ResetConfirmationString
        {
            get { return ResetConfirmationStringProperty.GetPropertyValue(this, ref _ResetConfirmationString); }
            set { ResetConfirmationStringProperty.UpdatePropertyValue(this, ref _ResetConfirmationString, value); }
        }

        /// <summary>
        /// Returns the reset confirmation string
        /// </summary>
        public string CreateResetConfirmationString()
        {
            // Built from Name: a list named Orders gives "Are you sure you want to remove all
            // Orders?", and a null Name leaves a gap before the question mark.
            return $"Are you sure you want to remove all {Name}?";
        }

        /// <summary>
        /// Optional object to use in the header
        /// </summary>
        public object InfoObject
        {
            get { return InfoObjectProperty.GetPropertyValue(this, ref _InfoObject); }
            set { InfoObjectProperty.UpdatePropertyValue(this, ref _InfoObject, value); }
        }

        /// <summary>
        /// Returns the formatted header
        /// </summary>
        public System.Windows.Documents.Inline Header => FormattingHelpers.GetHeader(this);
        #endregion

        #region IEnumerable

        /// <summary>
        /// Enumerates the collection view, so it follows the view's filter and sort. It yields
        /// nothing until ListView has been created, even if Model has items.
        /// </summary>
        public IEnumerator<object> GetEnumerator()
        {
            if (ListViewInitialized)
            {
                return ListView.Cast<object>().GetEnumerator();
            }

            return Enumerable.Empty<object>().GetEnumerator();
        }

        /// <summary>
        /// The non-generic form forwards to the generic enumerator, so both give the same sequence.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        #endregion
    }
}
