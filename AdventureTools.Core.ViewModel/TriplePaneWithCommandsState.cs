/*
 * Base state for screens split into left, middle and right panes with a command list, an info
 * object and two grid splitters. The left and middle panes each derive a host property: the pane
 * is marked as a dependent of its host, and the host's update method sets it to the bottom model
 * found under the pane's wrapper, or null when the pane is not a wrapper. Attaching to an owner
 * names the splitters' settings after the owning ApplicationState's view ID.
 */
using System;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core.ViewModel
{
    public class TriplePaneWithCommandsState : BaseStateWithState
    {
        public TriplePaneWithCommandsState()
        {
            // Commands starts as an empty list, so subclasses can add to it without a null check;
            // ContentEditSelectionState looks up its save and cancel commands here by index.
            Commands = new ObservableList<Object>();
        }

        private ObservableList<object> commands;
        public ObservableList<object> Commands
        {
            get { return commands; }
            set { this.UpdatePropertyValue("Commands", ref commands, value); }
        }

        private Object leftPane;
        /// <summary>
        /// Listed as a dependent of LeftPaneHost, so a new left pane leads to UpdateLeftPaneHost
        /// recomputing the host.
        /// </summary>
        [OwnedObject(Weak = true)]
        [DependentProperty("LeftPaneHost")]
        public Object LeftPane
        {
            get { return leftPane; }
            set { this.UpdatePropertyValue("LeftPane", ref leftPane, value); }
        }

        public static PropertyUpdatePropertyData LeftPaneHostProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(TriplePaneWithCommandsState), "LeftPaneHost");

        private IWrapperViewModel _LeftPaneHost;
        [CallUpdateMethod]
        public IWrapperViewModel LeftPaneHost
        {
            get { return LeftPaneHostProperty.GetPropertyValue<IWrapperViewModel>(this, ref _LeftPaneHost); }
            set { LeftPaneHostProperty.UpdatePropertyValue(this, ref _LeftPaneHost, value); }
        }

        /// <summary>
        /// FindBottomModel on the wrapper picks the host; a pane that is null or not an
        /// IWrapperViewModel leaves no host.
        /// </summary>
        protected void UpdateLeftPaneHost()
        {
            var leftPaneWrapper = LeftPane as IWrapperViewModel;

            if (leftPaneWrapper != null)
            {
                LeftPaneHost = leftPaneWrapper.FindBottomModel();
            }
            else
            {
                LeftPaneHost = null;
            }
        }

        public static PropertyUpdatePropertyData MiddlePaneHostProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(TriplePaneWithCommandsState), "MiddlePaneHost");

        private IWrapperViewModel _MiddlePaneHost;
        [CallUpdateMethod]
        public IWrapperViewModel MiddlePaneHost
        {
            get { return MiddlePaneHostProperty.GetPropertyValue<IWrapperViewModel>(this, ref _MiddlePaneHost); }
            set { MiddlePaneHostProperty.UpdatePropertyValue(this, ref _MiddlePaneHost, value); }
        }

        /// <summary>
        /// Same rule as UpdateLeftPaneHost for the middle pane; ContentSelectionState then sets
        /// this host's Model to the selected content.
        /// </summary>
        protected void UpdateMiddlePaneHost()
        {
            var middlePaneWrapper = MiddlePane as IWrapperViewModel;

            if (middlePaneWrapper != null)
            {
                MiddlePaneHost = middlePaneWrapper.FindBottomModel();
            }
            else
            {
                MiddlePaneHost = null;
            }
        }

        private Object middlePane;
        [DependentProperty("MiddlePaneHost")]
        [OwnedObject(Weak = true)]
        public Object MiddlePane
        {
            get { return middlePane; }
            set { this.UpdatePropertyValue("MiddlePane", ref middlePane, value); }
        }

        private Object rightPane;
        [OwnedObject(Weak = true)]
        public Object RightPane
        {
            get { return rightPane; }
            set { this.UpdatePropertyValue("RightPane", ref rightPane, value); }
        }

        private Object infoObject;
        [OwnedObject(Weak = true)]
        public Object InfoObject
        {
            get { return infoObject; }
            set { this.UpdatePropertyValue("InfoObject", ref infoObject, value); }
        }

        public static PropertyUpdatePropertyData Splitter1Property = PropertyUpdateData.GetPropertyUpdateData(typeof(TriplePaneWithCommandsState), "Splitter1");

        private GridSplitterView _Splitter1;
        [Lazy]
        public GridSplitterView Splitter1
        {
            get { return Splitter1Property.GetPropertyValue<GridSplitterView>(this, ref _Splitter1); }
            set { Splitter1Property.UpdatePropertyValue(this, ref _Splitter1, value); }
        }

        protected override void AttachToOwner()
        {
 	        base.AttachToOwner();
                    
            // Setting names join the owner's view ID and the splitter name, so an owner with view
            // ID Main gives Main.Splitter1 and Main.Splitter2; this needs an ApplicationState
            // owner to read the view ID from.
            Splitter1.SettingName = String.Format("{0}.{1}", this.GetOwner<ApplicationState>().ViewID, "Splitter1");
            Splitter2.SettingName = String.Format("{0}.{1}", this.GetOwner<ApplicationState>().ViewID, "Splitter2");
        }

        public static PropertyUpdatePropertyData Splitter2Property = PropertyUpdateData.GetPropertyUpdateData(typeof(TriplePaneWithCommandsState), "Splitter2");

        private GridSplitterView _Splitter2;
        [Lazy]
        public GridSplitterView Splitter2
        {
            get { return Splitter2Property.GetPropertyValue<GridSplitterView>(this, ref _Splitter2); }
            set { Splitter2Property.UpdatePropertyValue(this, ref _Splitter2, value); }
        }
    }
}
