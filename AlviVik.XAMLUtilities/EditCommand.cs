using System.Windows;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Edits the parameter, or the owner's current state, in its edit host (or the owning state
	/// holder); with CreateCopy a copy is edited.
	/// </summary>
	public class EditCommand : TransactionCommand
	{
		public static ResourceKey EditIconKey = new ComponentResourceKey(typeof(EditCommand), 0);

		protected override bool CanExecuteOverride(object parameter)
		{
			return (parameter ?? (Owner as IHaveState)?.CurrentState) is IRootEditableViewModel;
		}

		protected override void ExecuteOverride(object parameter)
		{
			IRootEditableViewModel root = (parameter ?? (Owner as IHaveState)?.CurrentState) as IRootEditableViewModel;
			if (root == null)
				return;
			BeginTransaction(root, root.GetEditHost() ?? this.GetOwner<IHaveState>());
		}
	}
}
