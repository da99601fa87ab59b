/*
 * A template view for an icon that can wrap a model, such as a resource key.
 */
using System.Windows;

namespace AlviVik.XAMLUtilities
{
  public class IconView : TemplateViewBase
  {
    public IconView() { }
    public IconView(object model) : base(model) { }
  }
}
