using System;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Owned view model wrapping a typed Model. On a new model DetachFromModel runs while Model
	/// still holds the old one; then the value is stored, AttachToModel and OnModelChanged run.
	/// </summary>
	public class ViewModelBase<TModelType, TOwnerType> : BaseOwnedObject<TOwnerType>, IWrapperViewModel<TModelType>, ICloneable, ICopyable
		where TModelType : class
		where TOwnerType : class
	{
		public static PropertyUpdatePropertyData ModelProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ViewModelBase<TModelType, TOwnerType>), "Model");
		public static PropertyUpdatePropertyData ViewIDProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ViewModelBase<TModelType, TOwnerType>), "ViewID");
		private TModelType _Model;
		private string _ViewID;
		private bool creatingModel;

		public ViewModelBase()
		{
		}

		public ViewModelBase(TModelType model)
		{
			Model = model;
		}

		/// <summary>
		/// An empty Model is filled once from CreateModel, through the setter.
		/// </summary>
		public TModelType Model
		{
			get
			{
				if (_Model == null && !creatingModel)
				{
					creatingModel = true;
					try
					{
						TModelType created = CreateModel();
						if (created != null)
							Model = created;
					}
					finally
					{
						creatingModel = false;
					}
				}
				return ModelProperty.GetPropertyValue(this, ref _Model);
			}
			set
			{
				TModelType oldValue = _Model;
				if (Equals(oldValue, value))
					return;
				if (oldValue != null)
					DetachFromModel(oldValue);
				ModelProperty.UpdatePropertyValue(this, ref _Model, value);
				if (_Model != null)
					AttachToModel();
				OnModelChanged(oldValue);
			}
		}

		object IWrapperViewModel.Model
		{
			get { return Model; }
			set { Model = value as TModelType; }
		}

		public virtual TModelType CreateModel()
		{
			return null;
		}

		protected virtual void OnModelChanged(object oldValue)
		{
		}

		protected virtual void AttachToModel()
		{
		}

		protected virtual void DetachFromModel(TModelType oldValue)
		{
		}

		protected virtual TModelType CreateNewModel()
		{
			return (TModelType)Activator.CreateInstance(typeof(TModelType));
		}

		object IWrapperViewModel.CreateNewModel()
		{
			return CreateNewModel();
		}

		public virtual bool CanWrapModel(object model)
		{
			return model == null || model is TModelType;
		}

		public string ViewID
		{
			get { return ViewIDProperty.GetPropertyValue(this, ref _ViewID); }
			set { ViewIDProperty.UpdatePropertyValue(this, ref _ViewID, value); }
		}

		public virtual object DragModel
		{
			get { return Model; }
		}

		public virtual void AcceptFileDrop(string[] fileNames)
		{
		}

		public virtual void AssignOwnership(IOwnedObject viewModel)
		{
			viewModel.Owner = this;
		}

		public virtual IViewModelFactory GetFactory()
		{
			return null;
		}

		public virtual object Clone()
		{
			ICopyable clone = InstantiateClone();
			clone.Copy(this);
			return clone;
		}

		protected virtual ICopyable InstantiateClone()
		{
			return (ICopyable)Activator.CreateInstance(GetType());
		}

		/// <summary>
		/// Takes a deep copy of the other wrapper's model, so the clone edits its own model. The
		/// ViewID stays the one of this type (InstantiateClone may give another type).
		/// </summary>
		public virtual void Copy(object other)
		{
			IWrapperViewModel wrapper = other as IWrapperViewModel;
			if (wrapper == null)
				return;
			Model = ListHelpers.Clone(wrapper.Model) as TModelType;
		}
	}

	public class ViewModelBase<TModelType> : ViewModelBase<TModelType, object>
		where TModelType : class
	{
		public ViewModelBase()
		{
		}

		public ViewModelBase(TModelType model)
			: base(model)
		{
		}
	}
}
