using System;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Command that runs the Execute delegate; CanExecute, when set, decides whether it may run.
	/// </summary>
	public class DelegateCommand<TParameterType> : CommandBase<TParameterType>
	{
		public Action<TParameterType> Execute { get; set; }
		public Func<TParameterType, bool> CanExecute { get; set; }

		protected override bool CanExecuteOverride(TParameterType parameter)
		{
			return CanExecute == null || CanExecute(parameter);
		}

		protected override void ExecuteOverride(TParameterType parameter)
		{
			Execute?.Invoke(parameter);
		}
	}

	public class DelegateCommand : DelegateCommand<object>
	{
	}
}
