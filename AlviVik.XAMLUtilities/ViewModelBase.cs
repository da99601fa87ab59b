/*
 * Non-generic base fixing both type arguments of ViewModelBase to object.
 */
namespace AlviVik.XAMLUtilities {
  public class ViewModelBase : ViewModelBase<object, object> {
    public ViewModelBase() { }
    public ViewModelBase(object model) : base(model) { }
  }
}
