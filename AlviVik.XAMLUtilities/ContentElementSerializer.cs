using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace AlviVik.XAMLUtilities
{
	public partial class ContentElementSerializer<TElementType>
	{
		/// <summary>
		/// The setters of the element's style and of the styles it is based on; a setter of a
		/// derived style hides a base style's setter of the same property.
		/// </summary>
		protected virtual IEnumerable<Setter> GetStyleSetters(TElementType obj, TextSerializerContext context)
		{
			HashSet<DependencyProperty> seen = new HashSet<DependencyProperty>();
			for (Style style = obj.Style; style != null; style = style.BasedOn)
			{
				foreach (Setter setter in style.Setters.OfType<Setter>().Where(s => s.Property != null && seen.Add(s.Property)).ToArray())
				{
					yield return setter;
				}
			}
		}
	}
}
