/*
 * A view model for a command: it wraps an ICommand for a button or menu entry and lets a locally
 * set Name, Description and Icon override the command's own values. It also holds a command
 * parameter, Visibility and child command views. The parameter can instead follow the owner's
 * CurrentState. The static constructor registers listeners on the model and the owner, and
 * Model_Changed and Owner_CurrentStateChanged forward the relevant changes as this view's own
 * property changes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// A button over a command: Name, Description and Icon fall back to the command's own. With
	/// UseOwnerStateParameter the parameter is the current state of the owning state holder (e.g.
	/// the selected list item); with UseDefaultParameter the view supplies the data item shown.
	/// </summary>
	public class CommandView : ViewModelBase<ICommand>, INamedObject, IHasIcon
	{
		private string name;
		private string description;
		private object icon;
		private object parameter;
		private Visibility visibility = Visibility.Visible;
		private readonly ObservableList<CommandView> subCommands = new ObservableList<CommandView>();

		static CommandView()
		{
			ModelProperty.AddPropertyStores(typeof(CommandView), new ListenForPropertyChangedAttribute(string.Empty) { Weak = true });
			OwnerProperty.AddPropertyStores(typeof(CommandView), new ListenForPropertyChangedAttribute("CurrentState") { Weak = true });
		}

		public CommandView()
		{
		}

		public CommandView(ICommand model)
			: base(model)
		{
		}

		public string Name
		{
			// A local value wins; setting it back to null falls back to the command's name again.
			get { return name ?? (Model as INamedObject)?.Name; }
			set { this.UpdatePropertyValue(nameof(Name), ref name, value); }
		}

		public string Description
		{
			get { return description ?? (Model as INamedCommand)?.Description; }
			set { this.UpdatePropertyValue(nameof(Description), ref description, value); }
		}

		public object Icon
		{
			get { return icon ?? (Model as IHasIcon)?.Icon; }
			set { this.UpdatePropertyValue(nameof(Icon), ref icon, value); }
		}

		public object Parameter
		{
			// In owner-state mode the stored parameter is ignored, and the result is null when
			// there is no IHaveState owner.
			get { return UseOwnerStateParameter ? this.GetOwner<IHaveState>()?.CurrentState : parameter; }
			set { this.UpdatePropertyValue(nameof(Parameter), ref parameter, value); }
		}

		public bool UseOwnerStateParameter { get; set; }
		public bool UseDefaultParameter { get; set; }
		public bool IsDefault { get; set; }
		public bool IsCancel { get; set; }

		public Visibility Visibility
		{
			get { return visibility; }
			set { this.UpdatePropertyValue(nameof(Visibility), ref visibility, value); }
		}

		public ObservableList<CommandView> SubCommands
		{
			get { return subCommands; }
		}

		protected void Model_Changed(PropertyChangedEventArgs e)
		{
			// Only these three are forwarded, since they are the only getters that fall back to
			// the model.
			if (e.PropertyName == nameof(Name) || e.PropertyName == nameof(Description) || e.PropertyName == nameof(Icon))
				OnPropertyChanged(e.PropertyName);
		}

		protected void Owner_CurrentStateChanged()
		{
			// In the other mode, Parameter does not depend on the owner, so no notification is
			// needed.
			if (UseOwnerStateParameter)
				OnPropertyChanged(nameof(Parameter));
		}
	}
}
