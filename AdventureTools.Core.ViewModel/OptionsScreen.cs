/*
 * Builds the options screen as two tabs: an Information tab that starts selected, and a Credits
 * tab that shows the CreditsDocument rich-text resource.
 */
using System;

namespace AdventureTools.Core.ViewModel
{
    public class OptionsScreen : AlviVik.XAMLUtilities.TabbedStateView
    {
        public static System.Resources.ResourceManager OptionsResourceManager;

        public OptionsScreen()
        {
            States.Add(CurrentState = new GeneralOptionsInformation());
            // The static OptionsResourceManager is read here at construction, so it must be set
            // before the screen is created.
            States.Add(new AlviVik.XAMLUtilities.DefaultView(new AlviVik.XAMLUtilities.ResourceRtfView() { ResourceManager = OptionsResourceManager, ResourceName = "CreditsDocument" })
            {
                Name = "Credits"
            });
        }
    }

    public class GeneralOptionsInformation : AlviVik.XAMLUtilities.TemplateViewBase, AlviVik.XAMLUtilities.INamedObject
    {
        public GeneralOptionsInformation()
        {
            Name = @"Information";
        }

        public string VersionNumber
        {
            get
            {
                return System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
            }
        }
    }
}
