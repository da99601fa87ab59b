namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Shows the parameter in the owning info view.
	/// </summary>
	public class ShowInfoCommand : CommandBase<object, InfoView>
	{
		protected override bool CanExecuteOverride(object parameter)
		{
			return parameter != null;
		}

		protected override void ExecuteOverride(object parameter)
		{
			Owner.ShowObject(parameter);
		}
	}
}
