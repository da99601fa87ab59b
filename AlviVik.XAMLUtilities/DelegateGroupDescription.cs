/*
 * Groups items in a collection view by the result of a supplied function, which GroupNameFromItem
 * calls for each item.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace AlviVik.XAMLUtilities
{
  public class DelegateGroupDescription<TItemType> : GroupDescription where TItemType : class
  {
    public DelegateGroupDescription(Func<TItemType, object> f)
    {
      func = f;
    }
    public Func<TItemType, object> func { get; set; }

    public override object GroupNameFromItem(object item, int level, System.Globalization.CultureInfo culture)
    {
      // The "as" cast gives null for items that are not TItemType, so func must accept a null
      // argument.
      return func(item as TItemType);
    }
  }
}
