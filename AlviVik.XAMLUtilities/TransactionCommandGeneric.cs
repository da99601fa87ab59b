namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Command that opens an edit transaction on a root editable view model; the edit panel's
	/// Save / Save and Exit / Exit Editing buttons run ActionCommand with a TransactionParameter.
	/// </summary>
	public abstract class TransactionCommand<TParameterType, TOwnerType> : CommandBase<TParameterType, TOwnerType>, ITransactionCommand
		where TOwnerType : class
	{
		private INamedCommand actionCommand;
		private IRootEditableViewModel editedObject;
		private IHaveState editHost;
		private object previousState;
		private bool confirming;

		public bool CreateCopy { get; set; }

		public INamedCommand ActionCommand
		{
			get
			{
				if (actionCommand == null)
					ActionCommand = new DelegateCommand<TransactionParameter> { Execute = EndTransaction };
				return actionCommand;
			}
			set { this.UpdatePropertyValue(nameof(ActionCommand), ref actionCommand, value); }
		}

		/// <summary>
		/// Shows the edit state of root in host, remembering the state it replaces.
		/// </summary>
		protected void BeginTransaction(IRootEditableViewModel root, IHaveState host)
		{
			editedObject = root;
			editHost = host;
			previousState = host.CurrentState;
			host.CurrentState = root.GetEditState(this);
		}

		/// <summary>
		/// Save commits and saves the application; EndTransaction reverts unsaved changes and puts
		/// the previous state back. ShowPrompt without Save lets the edit state ask first (its
		/// ConfirmClose runs the Save and Exit or Exit Editing button itself).
		/// </summary>
		protected virtual void EndTransaction(TransactionParameter parameter)
		{
			IRootEditableViewModel root = editedObject;
			if (root == null || parameter == null)
				return;
			if (parameter.ShowPrompt && !parameter.Save && !confirming && editHost.CurrentState is IState editState)
			{
				confirming = true;
				try
				{
					bool? save = null;
					editState.ConfirmClose(ref save);
				}
				finally
				{
					confirming = false;
				}
				return;
			}
			if (parameter.Save)
			{
				root.CommitChanges();
				(this.GetOwner<IApplicationViewModel>() ?? root.GetOwner<IApplicationViewModel>())?.Save();
			}
			if (parameter.EndTransaction)
			{
				if (!parameter.Save)
					root.RevertChanges();
				IRootEditableViewModel edited = root.ThingToEdit;
				IHaveState host = editHost;
				editedObject = null;
				editHost = null;
				host.CurrentState = previousState;
				previousState = null;
				root.ClearEditableComponents();
				if (edited != null && edited != root)
					edited.ClearEditableComponents();
			}
		}
	}
}
