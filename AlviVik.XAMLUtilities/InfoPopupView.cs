/*
 * Shows a one-off informational dialog whose RTF body and title come from two static
 * ResourceManagers, keyed by a view model's ViewID. ShowInfoPopup passes a chain of checks before
 * showing anything: a body resource manager is set, the ID is non-null, the ID has not been
 * offered earlier in this process, a body resource exists, and the user has not hidden the popup
 * in the application settings. The dialog's extra command sets DontShowAgain and closes. The close
 * callback then stores the ID in HiddenInfoPopups and saves the settings, so the popup stays
 * hidden in later runs.
 */
using System;
using System.Linq;
using System.Text;
using System.Resources;

namespace AlviVik.XAMLUtilities
{
    public class InfoPopupView : PopupView
    {
        public static ResourceManager InfoPopupResourceManager = null;
        public static ResourceManager InfoPopupTitleResourceManager = null;

        #region Direct Access Properties

        private CommandView closeAndHideCommand;
        public CommandView CloseAndHideCommand
        {
            get
            {
                // Sets DontShowAgain before running the inherited close command, so the dialog's
                // close callback already sees the flag.
                if (closeAndHideCommand == null)
                    CloseAndHideCommand = new CommandView(new DelegateCommand()
                                           {
                                               Name = "Don't show again",
                                               Execute = p =>
                                               {
                                                   DontShowAgain = true;
                                                   this.CloseCommand.Model.Execute(p);
                                               }
                                           });

                return closeAndHideCommand;
            }
            set { UpdatePropertyValue("CloseAndHideCommand", ref closeAndHideCommand, value); }
        }

        private bool dontShowAgain;
        public bool DontShowAgain
        {
            get { return dontShowAgain; }
            set { UpdatePropertyValue("DontShowAgain", ref dontShowAgain, value); }
        }
        #endregion
        #region Constructors

        public InfoPopupView()
            : this(null)
        {
        }

        public InfoPopupView(object model)
            : base(model)
        {
        }
        #endregion

        public static void ShowInfoPopup(IViewModel info)
        {
            string infoPopupName = info.ViewID;

            if (InfoPopupResourceManager == null) return;

            if (infoPopupName == null) return;


            if (popupsThatHaveAlreadyBeenShown.ContainsKey(infoPopupName)) return;


            if (InfoPopupResourceManager.GetObject(infoPopupName) == null) return;
            // The ID is recorded before the hidden-list check, so an ID the user hid is also
            // skipped early on later calls in this process.
            popupsThatHaveAlreadyBeenShown.Add(infoPopupName, true);

            // HiddenInfoPopups may be null when it has never been saved; it is created here so
            // that Contains and the later Add can run.
            if (Properties.Settings.Default.HiddenInfoPopups == null)
                Properties.Settings.Default.HiddenInfoPopups = new System.Collections.Specialized.StringCollection();

            if (Properties.Settings.Default.HiddenInfoPopups.Contains(infoPopupName)) return;

            InfoPopupView popup = new InfoPopupView()
            {
                Model = new ResourceRtfView() { ResourceManager = InfoPopupResourceManager, ResourceName = infoPopupName },
            };

            if (InfoPopupTitleResourceManager != null)
                popup.Name = InfoPopupTitleResourceManager.GetString(infoPopupName);

            PopupWindow.ShowDialog(popup,
                result =>
                {
                    if (popup.DontShowAgain)
                    {
                        Properties.Settings.Default.HiddenInfoPopups.Add(infoPopupName);
                        Properties.Settings.Default.Save();
                    }
                });
        }

        /// <summary>
        /// Process-wide record of the IDs already offered; only the keys are read.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, bool> popupsThatHaveAlreadyBeenShown = new System.Collections.Generic.Dictionary<string, bool>();

    }
}
