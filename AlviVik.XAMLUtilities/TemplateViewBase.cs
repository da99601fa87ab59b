namespace AlviVik.XAMLUtilities
{
  /// <summary>
  /// Named wrapper with an icon; each subclass lets a template be chosen by type for the same
  /// wrapped model.
  /// </summary>
  public class TemplateViewBase : ViewModelBase, INamedObject, IHasIcon
  {
    public static PropertyUpdatePropertyData NameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(TemplateViewBase), "Name");
    public static PropertyUpdatePropertyData IconProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(TemplateViewBase), "Icon");
    private string _Name;
    private object _Icon;

    public TemplateViewBase() { }
    public TemplateViewBase(object model) : base(model) { }

    public string Name
    {
      get { return NameProperty.GetPropertyValue(this, ref _Name); }
      set { NameProperty.UpdatePropertyValue(this, ref _Name, value); }
    }

    public object Icon
    {
      get { return IconProperty.GetPropertyValue(this, ref _Icon); }
      set { IconProperty.UpdatePropertyValue(this, ref _Icon, value); }
    }
  }
}
