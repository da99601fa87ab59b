namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Resets its owner, after asking with the owner's confirmation text when ConfirmReset is set;
	/// it can run only while a reset would change something.
	/// </summary>
	public class ResetCommand : CommandBase<object, ICanReset>
	{
		static ResetCommand()
		{
			OwnerProperty.AddPropertyStores(typeof(ResetCommand), new ListenForPropertyChangedAttribute("SameAfterReset"));
		}

		public ResetCommand()
		{
			ConfirmReset = true;
		}

		public bool ConfirmReset { get; set; }

		protected void Owner_SameAfterResetChanged()
		{
			Name = Description = Owner.ResetDescription;
			FireCanExecuteChanged();
		}

		protected override bool CanExecuteOverride(object parameter)
		{
			return Owner != null && !Owner.SameAfterReset;
		}

		protected override void ExecuteOverride(object parameter)
		{
			if (ConfirmReset && PromptPopupView.ShowPrompt("Reset", Owner.ResetConfirmationString, "Yes", "No", null) != true)
				return;
			Owner.Reset();
		}
	}
}
