/*
 * Base view model for content shown in a popup window: it carries the window's style key, its
 * SizeToContent mode and a close command. CloseCommand is built on first read around
 * ApplicationCommands.Close, with an empty name and an icon looked up by CloseCommandIconKey.
 * Subclasses wrap its Model in their own buttons, so they all close through the same command.
 */
using System.Windows.Input;
using System.Windows;


namespace AlviVik.XAMLUtilities
{
    public class PopupView : DefaultView
    {
        #region Dependency Properties

        private object _WindowStyleKey;
        public object WindowStyleKey
        {
            get { return WindowStyleKeyProperty.GetPropertyValue(this, ref _WindowStyleKey); }
            set { WindowStyleKeyProperty.UpdatePropertyValue(this, ref _WindowStyleKey, value); }
        }
        public static PropertyUpdatePropertyData WindowStyleKeyProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(PopupView), "WindowStyleKey");

        #endregion
        #region Direct Access Properties

        private CommandView closeCommand;
        [OwnedObject]
        public CommandView CloseCommand
        {
            get
            {
                if (closeCommand == null)
                    CloseCommand = new CommandView(ApplicationCommands.Close)
                    {
                        Name = string.Empty,
                        Icon = new IconView(CloseCommandIconKey)
                    };

                return closeCommand;
            }
            set { UpdatePropertyValue("CloseCommand", ref closeCommand, value); }
        }

        /// <summary>
        /// An icon resource must be registered under this type-and-id key for the close button to
        /// show an icon.
        /// </summary>
        public static ResourceKey CloseCommandIconKey = new ComponentResourceKey(typeof(PopupView), 0);

        /// <summary>
        /// Stays SizeToContent.Manual, the enum's zero value, until set.
        /// </summary>
        private SizeToContent sizeToContent;
        public SizeToContent SizeToContent
        {
            get { return sizeToContent; }
            set { UpdatePropertyValue("SizeToContent", ref sizeToContent, value); }
        }
        #endregion
        #region Constructors

        public PopupView()
        {
        }

        public PopupView(object model)
            : base(model)
        {
        }

        #endregion
    }
}
