/*
 * Start screen state whose ChangeState command, on every read, gets the owning application's
 * header as its icon.
 */
namespace AdventureTools.Core.ViewModel
{
    using AlviVik.XAMLUtilities;
    using System.Windows.Controls;
    using System.Windows;
    using System.Diagnostics.CodeAnalysis;

    public class StartScreenState: StateBase
    {
        public override CommandView ChangeState
        {
            get
            {
                var cmd = base.ChangeState;
                cmd.Icon = this.GetOwner<ApplicationViewModel>().ApplicationHeader;
                return cmd;
            }
        }
    }
}
