using System.Collections;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Removes the parameter from List, after a question when Prompt is set, and saves the
	/// application when Save is set. Official items are refused while RespectOfficialItems is on.
	/// </summary>
	public class DeleteCommand : CommandBase<object>
	{
		public DeleteCommand()
		{
			Name = Description = "Delete";
			RespectOfficialItems = true;
		}

		public IList List { get; set; }
		public bool Prompt { get; set; }
		public bool Save { get; set; }
		public bool RespectOfficialItems { get; set; }

		protected override bool CanExecuteOverride(object parameter)
		{
			if (parameter == null)
				return false;
			if (!RespectOfficialItems)
				return true;
			IStoredModelObject stored = (parameter as IStoredModelObject) ?? ((parameter as IWrapperViewModel)?.Model as IStoredModelObject);
			return stored == null || !stored.IsOfficial;
		}

		protected override void ExecuteOverride(object parameter)
		{
			if (!CanExecuteOverride(parameter))
				return;
			if (Prompt && PromptPopupView.ShowPrompt("Delete", string.Format("Are you sure you want to delete {0}?", parameter.GetName()), "Yes", "No", null) != true)
				return;
			List.Remove(parameter);
			if (Save)
				this.GetOwner<IApplicationViewModel>()?.Save();
		}
	}
}
