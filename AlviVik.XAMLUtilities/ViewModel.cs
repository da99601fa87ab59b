/*
 * Turns plain model objects into view models for WPF content and selection. ContentControl and
 * ContentPresenter get a Content coercion that calls CreateViewModel, which finds an
 * IViewModelFactory through ResolveViewModelFactory: the ownership context's own factory first,
 * then a factory registered for the context's or the model's exact type. The inherited Factory
 * attached property re-coerces Content when it changes. SelectedView publishes a Selector's
 * selection as its view model, the Model and HonoraryViewModel pair feeds an element's model into
 * a wrapper, and the Find helpers walk chains of wrappers or states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.Windows.Automation.Peers;
using System.Windows.Threading;
namespace AlviVik.XAMLUtilities {
  public static class ViewModel {
    /// <summary>
    /// Inherits down the element tree, so one setting on a container reaches every descendant, and
    /// FactoryChanged runs on each element whose value changes.
    /// </summary>
    public static readonly DependencyProperty FactoryProperty =
        DependencyProperty.RegisterAttached("Factory", typeof(IViewModelFactory), typeof(ViewModel), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, FactoryChanged));

    public static IViewModelFactory GetFactory(this DependencyObject obj) {
      return (IViewModelFactory)obj.GetValue(FactoryProperty);
    }

    public static void SetFactory(this DependencyObject obj, IViewModelFactory value) {
      obj.SetValue(FactoryProperty, value);
    }

    /// <summary>
    /// Keyed by exact runtime type; each entry builds a factory from the model and context at
    /// lookup time, and registering a type again replaces its entry.
    /// </summary>
    private static Dictionary<Type, Func<object, IViewModelOwnershipContext, IViewModelFactory>> registeredViewModelFactories = new Dictionary<Type, Func<object, IViewModelOwnershipContext, IViewModelFactory>>();

    /// <summary>
    /// Runs before the first use of any member, so the Content coercion is installed on these two
    /// types' metadata once.
    /// </summary>
    static ViewModel() {
      FilterPropertyForViewModel(ContentControl.ContentProperty, typeof(ContentControl));
      FilterPropertyForViewModel(ContentControl.ContentProperty, typeof(ContentPresenter));
    }

    /// <summary>
    /// Metadata is sealed once in use and setting CoerceValueCallback on sealed metadata throws, so
    /// the internal Sealed flag is cleared through reflection, the callback set, and the flag
    /// restored; any earlier coercion on that metadata is replaced.
    /// </summary>
    private static void FilterPropertyForViewModel(DependencyProperty property, Type type) {
      var m = property.GetMetadata(type);
      m.GetType().GetProperty("Sealed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(m, false, null);
      m.CoerceValueCallback = delegate(DependencyObject d, object baseValue) {
        return GetViewModelForModel(d, baseValue);
      };
      m.GetType().GetProperty("Sealed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(m, true, null);
    }

    /// <summary>
    /// Only UIElements get an ownership context here; other objects pass through, and when no
    /// factory resolves CreateViewModel returns null, so the ?? keeps the original content.
    /// </summary>
    private static object GetViewModelForModel(DependencyObject d, object baseValue) {
      if (d is UIElement) {
        return baseValue.CreateViewModel(DependencyObjectViewModelOwnershipContext.Get((UIElement)d)) ?? baseValue;
      }
      return baseValue;
    }

    /// <summary>
    /// Content is coerced again so the coercion runs under the new factory on the original model,
    /// keeping any binding on Content; empty content is left alone.
    /// </summary>
    private static void FactoryChanged(object sender, DependencyPropertyChangedEventArgs e) {
      var d = sender as DependencyObject;
      var newValue = d.GetValue(ContentControl.ContentProperty);
      if (newValue != null) {
        d.CoerceValue(ContentControl.ContentProperty);
      }
    }

    /// <summary>
    /// Wraps the single instance in a creator that ignores its arguments, so every lookup for this
    /// type yields the same factory.
    /// </summary>
    public static void RegisterViewModelFactory(Type type, IViewModelFactory factory) {
      registeredViewModelFactories[type] = delegate(object a, IViewModelOwnershipContext b) {
        return factory;
      };
    }

    public static void RegisterViewModelFactory(Type type, Func<object, IViewModelOwnershipContext, IViewModelFactory> factoryCreator) {
      registeredViewModelFactories[type] = factoryCreator;
    }

    /// <summary>
    /// Order: the context's own factory, then a creator registered for the context's runtime type,
    /// then one for the model's runtime type; null when none applies. Lookups use the exact type,
    /// so a subclass of a registered type finds nothing unless registered itself. Example: a Person
    /// model, a context whose GetFactory returns null, and a registration for Person yield that
    /// creator's factory built from the person and the context.
    /// </summary>
    public static IViewModelFactory ResolveViewModelFactory(this object model, IViewModelOwnershipContext context) {
      IViewModelFactory factory = null;
      if (context != null) {
        factory = context.GetFactory();
      }
      if (factory != null) {
        return factory;
      }
      Func<object, IViewModelOwnershipContext, IViewModelFactory> factoryCreator;
      if ((context != null && registeredViewModelFactories.TryGetValue(context.GetType(), out factoryCreator)) ||
          (model != null && registeredViewModelFactories.TryGetValue(model.GetType(), out factoryCreator))) {
        return factoryCreator(model, context);
      }
      return null;
    }

    /// <summary>
    /// Passes no view ID, so an IViewModel result gets its ViewID set to null.
    /// </summary>
    public static object GetDisplayObject(this object model, object view) {
      return model.GetDisplayObject(view, null);
    }

    /// <summary>
    /// Falls back to the model itself when no factory applies; the ViewID is written on whatever
    /// object comes back, overwriting any earlier value.
    /// </summary>
    public static object GetDisplayObject(this object model, object view, string viewID) {
      object viewModel = model.CreateViewModel(view) ?? model;
      if (viewModel != null) {
        if (viewModel is IViewModel) {
          ((IViewModel)viewModel).ViewID = viewID;
        }
      }
      return viewModel;
    }

    /// <summary>
    /// Returns null only when no factory resolves, which callers use to fall back to the raw model.
    /// An existing Owner is kept; otherwise the context assigns ownership, or, when the view is not
    /// a context, the view itself becomes Owner.
    /// </summary>
    public static object CreateViewModel(this object model, object view) {
      var context = view as IViewModelOwnershipContext;
      IViewModelFactory factory = model.ResolveViewModelFactory(context);
      if (factory != null) {
        object result = model;
        // A model the factory already accepts as a view model is passed through rather than
        // wrapped again.
        if (!factory.IsViewModel(model, context)) {
          result = factory.CreateViewModel(model, context);
        }
        var ownedViewModel = result as IOwnedObject;
        if (ownedViewModel != null  && ownedViewModel.Owner == null)
        {
          if (context != null) {
            context.AssignOwnership(ownedViewModel);
          } else {
            ownedViewModel.Owner = view;
          }
        }
        return result;
      }
      return null;
    }

    /// <summary>
    /// Marks a Selector whose SelectionChanged handler is attached, so CoerceSelectedView
    /// subscribes only once per Selector.
    /// </summary>
    private static readonly DependencyProperty IsInitializedProperty =
        DependencyProperty.RegisterAttached("IsInitialized", typeof(bool), typeof(ViewModel), new UIPropertyMetadata(false));

    private static bool GetIsInitialized(this Selector obj) {
      return (bool)obj.GetValue(IsInitializedProperty);
    }

    private static void SetIsInitialized(this Selector obj, bool value) {
      obj.SetValue(IsInitializedProperty, value);
    }

    /// <summary>
    /// Two-way by default with PropertyChanged updates, so a binding on SelectedView pushes each
    /// new selection back to its source at once.
    /// </summary>
    public static readonly DependencyProperty SelectedViewProperty =
        DependencyProperty.RegisterAttached("SelectedView", typeof(object), typeof(ViewModel), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault) {
          CoerceValueCallback = CoerceSelectedView,
          DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
        });

    public static object GetSelectedView(this Selector obj) {
      return obj.GetValue(SelectedViewProperty);
    }

    public static void SetSelectedView(this Selector obj, object value) {
      obj.SetValue(SelectedViewProperty, value);
    }

    /// <summary>
    /// Coercion is the first hook that runs when SelectedView is set or bound on a Selector; the
    /// value itself is returned unchanged, and selection changes are tracked only from then on.
    /// </summary>
    private static object CoerceSelectedView(DependencyObject obj, object value) {
      Selector s = obj as Selector;
      if (!s.GetIsInitialized()) {
        s.SelectionChanged += s_SelectionChanged;
        s.SetIsInitialized(true);
      }
      return value;
    }

    /// <summary>
    /// Publishes the container's Content, which is the coerced view model rather than the raw item;
    /// with no container generated yet, the selected item is converted the same way instead.
    /// SelectedIndex is -1 when nothing is selected.
    /// </summary>
    private static void s_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      Selector s = sender as Selector;
      if (s.SelectedIndex > -1) {
        var container = s.ItemContainerGenerator.ContainerFromIndex(s.SelectedIndex);
        s.SetSelectedView(container != null ? container.GetValue(ContentControl.ContentProperty) : GetViewModelForModel(s, s.SelectedItem));
      }
      else {
        s.SetSelectedView(null);
      }
    }

    public static readonly DependencyProperty HonoraryViewModelProperty =
      DependencyProperty.RegisterAttached("HonoraryViewModel", typeof(IWrapperViewModel), typeof(ViewModel), new PropertyMetadata(null, HonoraryViewModelChanged));

    public static IWrapperViewModel GetHonoraryViewModel(DependencyObject obj) {
      return (IWrapperViewModel)obj.GetValue(HonoraryViewModelProperty);
    }

    public static void SetHonoraryViewModel(DependencyObject obj, IWrapperViewModel value) {
      obj.SetValue(HonoraryViewModelProperty, value);
    }

    /// <summary>
    /// Detaches the replaced wrapper by clearing its Model, then hands the current Model value to
    /// the new one through ModelChanged, so setting either property first works.
    /// </summary>
    private static void HonoraryViewModelChanged(object sender, DependencyPropertyChangedEventArgs e) {
      IWrapperViewModel oldValue = (IWrapperViewModel)e.OldValue;
      if (oldValue != null) {
        oldValue.Model = null;
      }
      ModelChanged(sender, e);
    }

    public static readonly DependencyProperty ModelProperty =
      DependencyProperty.RegisterAttached("Model", typeof(object), typeof(ViewModel), new PropertyMetadata(null, ModelChanged));

    public static object GetModel(DependencyObject obj) {
      return obj.GetValue(ModelProperty);
    }

    public static void SetModel(DependencyObject obj, object value) {
      obj.SetValue(ModelProperty, value);
    }

    /// <summary>
    /// Only elements carrying a honorary view model are affected; with no Model value the element
    /// itself becomes the wrapper's Model.
    /// </summary>
    private static void ModelChanged(object sender, DependencyPropertyChangedEventArgs e) {
      DependencyObject d = sender as DependencyObject;
      var vm = GetHonoraryViewModel(d);
      if (vm != null) {
        vm.Model = d.GetValue(ModelProperty) ?? d;
      }
    }

    /// <summary>
    /// Follows the Model chain through nested wrappers and stops at the first Model that is not an
    /// IWrapperViewModel; includeSelf false skips the owner. Example: A wraps B, B wraps a plain
    /// object; asking for B's type from A returns B, while a type matching neither yields default.
    /// </summary>
    public static TModelType FindModel<TModelType>(this IWrapperViewModel owner, bool includeSelf) {
      if (!includeSelf) {
        owner = owner.Model as IWrapperViewModel;
      }
      while(owner != null) {
        if (owner is TModelType) {
          return (TModelType)(object)owner;
        }
        owner = owner.Model as IWrapperViewModel;
      }
      return default(TModelType);
    }

    /// <summary>
    /// Descends while Model is itself a wrapper and returns the last wrapper, the one holding the
    /// non-wrapper model; an owner whose Model is not a wrapper comes back as is.
    /// </summary>
    public static IWrapperViewModel FindBottomModel(this IWrapperViewModel owner) {
      while(owner.Model is IWrapperViewModel) {
        owner = owner.Model as IWrapperViewModel;
      }
      return owner;
    }

    /// <summary>
    /// Linear search comparing each wrapped model's ID by string equality; default when none
    /// matches.
    /// </summary>
    public static TViewModelType FindViewModelByID<TViewModelType, TModelType>(this IEnumerable<TViewModelType> views, string id)
      where TViewModelType : IWrapperViewModel<TModelType>
      where TModelType : class, IDataItem {
      return views.FirstOrDefault(vm => {
        TModelType model = vm.Model;
        return model.ID == id;
      });
    }

    /// <summary>
    /// Checks topLevel itself first, then each CurrentState that is an IHaveState; the walk ends at
    /// a state not implementing IHaveState, giving null when nothing matched.
    /// </summary>
    public static TStateType FindCurrentState<TStateType>(this IHaveState topLevel) where TStateType : class {
      while(topLevel != null) {
        if (topLevel is TStateType) { 
          return topLevel as TStateType; 
        }
        topLevel = topLevel.CurrentState as IHaveState;
      }
      return default(TStateType);
    }
  }
}
