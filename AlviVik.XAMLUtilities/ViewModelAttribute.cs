/*
 * Factories that decide whether a model already is a view model and otherwise build one.
 * ViewModelTypeFactory constructs its configured type with the model as the single constructor
 * argument; the generic subclass fixes that type when constructed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace AlviVik.XAMLUtilities {
  public abstract class ViewModelAttribute : Attribute, IViewModelFactory {
    public abstract object CreateViewModel(object model, IViewModelOwnershipContext context);
    public abstract bool IsViewModel(object model, IViewModelOwnershipContext context);
  }

  public class ViewModelTypeFactory : ViewModelFactoryBase {
    private Type viewModelType;
    public Type ViewModelType {
      get { return viewModelType; }
      set { UpdatePropertyValue<ViewModelTypeFactory, Type>("ViewModelType", ref viewModelType, value); }
    }

    public override bool IsViewModel(object model, IViewModelOwnershipContext context) {
      return ViewModelType.IsInstanceOfType(model);
    }

    /// <summary>
    /// Context is ignored. Example: with ViewModelType set to a PersonView type and a Person model,
    /// Activator calls a PersonView constructor taking the Person, and throws
    /// MissingMethodException when none fits.
    /// </summary>
    public override object CreateViewModel(object model, IViewModelOwnershipContext context) {
      if (viewModelType.IsInstanceOfType(model)) {
        return model;
      }
      return Activator.CreateInstance(ViewModelType, model);
    }
  }

  public class ViewModelTypeFactory<TViewModelType> : ViewModelTypeFactory {
    public ViewModelTypeFactory() {
      ViewModelType = typeof(TViewModelType);
    }
  }
}
