using System;
using System.Collections;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Adds a new item to List. The parameter is a template view model: one without a model gives
	/// a new view of its type around a new model, one with a model is cloned. Without a parameter
	/// a new element of the list's type is added.
	/// </summary>
	public class AddCommand : TransactionCommand
	{
		public AddCommand()
		{
			Name = Description = "Add";
		}

		public IList List { get; set; }

		protected override bool CanExecuteOverride(object parameter)
		{
			return List != null;
		}

		protected override void ExecuteOverride(object parameter)
		{
			object item;
			IWrapperViewModel template = parameter as IWrapperViewModel;
			if (template != null && template.Model == null)
			{
				IWrapperViewModel view = (IWrapperViewModel)Activator.CreateInstance(template.GetType());
				view.Model = view.CreateNewModel();
				item = view;
			}
			else if (parameter != null)
			{
				item = ListHelpers.Clone(parameter);
			}
			else
			{
				item = Activator.CreateInstance(ListHelpers.GetElementType(List));
				if (item is IWrapperViewModel view && view.Model == null)
					view.Model = view.CreateNewModel();
			}
			List.Add(item);
		}
	}
}
