using System;
using System.Windows.Input;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Named, owned command. ICommand is implemented explicitly, so subclasses may use the names
	/// Execute and CanExecute for their own members; a parameter of another type counts as default.
	/// </summary>
	public abstract class CommandBase<TParameterType, TOwnerType> : BaseOwnedObject<TOwnerType>, INamedCommand
		where TOwnerType : class
	{
		public static PropertyUpdatePropertyData NameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(CommandBase<TParameterType, TOwnerType>), "Name");
		public static PropertyUpdatePropertyData DescriptionProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(CommandBase<TParameterType, TOwnerType>), "Description");
		public static PropertyUpdatePropertyData IconProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(CommandBase<TParameterType, TOwnerType>), "Icon");
		private string _Name;
		private string _Description;
		private object _Icon;
		private EventHandler canExecuteChanged;

		public string Name
		{
			get { return NameProperty.GetPropertyValue(this, ref _Name); }
			set { NameProperty.UpdatePropertyValue(this, ref _Name, value); }
		}

		public string Description
		{
			get { return DescriptionProperty.GetPropertyValue(this, ref _Description); }
			set { DescriptionProperty.UpdatePropertyValue(this, ref _Description, value); }
		}

		public object Icon
		{
			get { return IconProperty.GetPropertyValue(this, ref _Icon); }
			set { IconProperty.UpdatePropertyValue(this, ref _Icon, value); }
		}

		/// <summary>
		/// When set, Execute works on a clone of the parameter.
		/// </summary>
		public bool CloneParameter { get; set; }

		/// <summary>
		/// Handlers are also hooked to CommandManager.RequerySuggested, so WPF re-queries CanExecute.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add
			{
				canExecuteChanged += value;
				CommandManager.RequerySuggested += value;
			}
			remove
			{
				canExecuteChanged -= value;
				CommandManager.RequerySuggested -= value;
			}
		}

		public void FireCanExecuteChanged()
		{
			canExecuteChanged?.Invoke(this, EventArgs.Empty);
		}

		bool ICommand.CanExecute(object parameter)
		{
			return (parameter == null || parameter is TParameterType) && CanExecuteOverride(ToParameter(parameter));
		}

		void ICommand.Execute(object parameter)
		{
			if (CloneParameter)
				parameter = ListHelpers.Clone(parameter);
			ExecuteOverride(ToParameter(parameter));
		}

		private static TParameterType ToParameter(object parameter)
		{
			return parameter is TParameterType ? (TParameterType)parameter : default(TParameterType);
		}

		protected virtual bool CanExecuteOverride(TParameterType parameter)
		{
			return true;
		}

		protected abstract void ExecuteOverride(TParameterType parameter);
	}

	public abstract class CommandBase<TParameterType> : CommandBase<TParameterType, object>
	{
	}
}
