namespace AlviVik.XAMLUtilities
{
  /// <summary>
  /// Plain wrapper whose template just shows the wrapped Model.
  /// </summary>
  public class DefaultView : TemplateViewBase
  {
    public DefaultView() { }
    public DefaultView(object model) : base(model) { }
  }
}
