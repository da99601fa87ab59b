/*
 * Handles one text attribute type: applies a value per property on a target, then a final value
 * across the collected contexts.
 */
using System.Collections.Generic;
using System.Windows;

namespace AlviVik.XAMLUtilities {
  public interface ITextAttributeHandler {
    object ApplyValue(DependencyObject targetObject, TextSerializerContext context, DependencyProperty property, object value);

    void ApplyFinalValue(DependencyObject targetObject, TextSerializerContext context, System.Collections.IEnumerable contexts);

    TextAttributeType AttributeType { get; }
  }
}
