/*
 * Holds a sub-category and a list of extra states, and shows the current state in the owning
 * application's info view whenever it changes. Closing needs its own base check to pass and then
 * the agreement of every state in StatesToClose.
 */
namespace AdventureTools.Core.ViewModel
{
    using System.Linq;
    using AlviVik.XAMLUtilities;

    public class ApplicationState : BaseStateWithState, IApplicationState
    {
        object subCategory;
        public object SubCategory
        {
            get
            {
                return subCategory;
            }
            set
            {
                this.UpdatePropertyValue("SubCategory", ref subCategory, value);
            }
        }

        /// <summary>
        /// Called when the current state has been changed.
        /// </summary>
        protected override void OnCurrentStateChanged()
        {
            base.OnCurrentStateChanged();

            var app = this.GetOwner<ApplicationViewModel>();

            if (app != null)
            {
                // With no current state the info view shows this object itself; without an owning
                // ApplicationViewModel nothing is shown.
                app.InfoView.ShowObject(CurrentState ?? this);
            }
        }

        public static PropertyUpdatePropertyData StatesToCloseProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ApplicationState), "StatesToClose");

        ObservableList<IState> _StatesToClose;

        [LazyAttribute]
        public ObservableList<IState> StatesToClose
        {
            get
            {
                return StatesToCloseProperty.GetPropertyValue(this, ref _StatesToClose);
            }
            set
            {
                StatesToCloseProperty.UpdatePropertyValue(this, ref _StatesToClose, value);
            }
        }

        public override bool ConfirmClose(ref bool? save)
        {
            bool pass = true;
            if (!base.ConfirmClose(ref save)) return false;
            // ToArray takes a copy, so a child's ConfirmClose changing the list cannot disturb the
            // loop; &= still asks every child after one refuses, and all share one save flag.
            foreach (var child in StatesToClose.ToArray())
            {
                pass &= child.ConfirmClose(ref save);
            }
            return pass;
        }
    }
}
