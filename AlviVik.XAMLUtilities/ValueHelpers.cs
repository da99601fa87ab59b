/*
 * Routes property updates through an object's change store, and links two properties on two
 * objects both ways through weak property-change listeners. BoundTo registers one listener per
 * side with mirrored keys, so a single handler copies the value in whichever direction the change
 * came from.
 */
using System;
using System.ComponentModel;

namespace AlviVik.XAMLUtilities
{
    public static class ValueHelpers
    {
        /// <summary>
        /// Goes through the object's PropertyChangedStore, which raises the change for the object.
        /// </summary>
        public static bool UpdatePropertyValue<TOwnerType, TValueType>(this IHasDataSource self, string propertyName, ref TValueType currentValue,
            TValueType newValue)
        {
            return self.PropertyChangedStore.UpdatePropertyValue<TOwnerType, TValueType>(propertyName, ref currentValue, newValue);
        }

        /// <summary>
        /// Requires that the object has a property controller registered and that INPC is implemented on the object
        /// This allows for two-way binding between two objects, either of which may be UI components or not
        /// </summary>
        public static IDisposable BoundTo<TViewType>(this TViewType viewObject, PropertyUpdatePropertyData viewProperty, INotifyPropertyChanged sourceObject, PropertyUpdatePropertyData sourceProperty)
            where TViewType : INotifyPropertyChanged
        {
            // Key slots: 0 is the property read, 1 the property written, 2 the object read, 3 the
            // object written. The view key swaps each pair, so a change on the view pushes the
            // value back to the source.
            var sourceKey = new EventKey(true, sourceProperty, viewProperty, sourceObject, viewObject);
            var viewKey = new EventKey(true, viewProperty, sourceProperty, viewObject, sourceObject);
            WeakEventHelpers.AddPropertyChangedListener(sourceObject, sourceKey, sourceProperty.PropertyName,
                                                        BoundPropertyChanged);
            WeakEventHelpers.AddPropertyChangedListener(viewObject, viewKey, viewProperty.PropertyName, BoundPropertyChanged);
            // The first push goes from source to view, so the source value wins at bind time.
            PushValue(sourceProperty, sourceObject, viewProperty, viewObject);
            return new Disposable(
                () =>
                    {
                        // Slot 2 of each key is the object that key's listener was registered on.
                        var source = sourceKey.GetValue<INotifyPropertyChanged>(2);
                        var view = viewKey.GetValue<INotifyPropertyChanged>(2);
                        WeakEventHelpers.RemovePropertyChangedListener(source, sourceKey, sourceProperty.PropertyName);
                        WeakEventHelpers.RemovePropertyChangedListener(view, viewKey, viewProperty.PropertyName);
                    });
        }

        private static void BoundPropertyChanged(object sender, EventKey key, PropertyChangedEventArgs e)
        {
            var source = key.GetValue<PropertyUpdatePropertyData>(0);
            var view = key.GetValue<PropertyUpdatePropertyData>(1);
            var sourceObj = key.GetValue<INotifyPropertyChanged>(2);
            var viewObj = key.GetValue<INotifyPropertyChanged>(3);
            PushValue(source, sourceObj, view, viewObj);
        }

        private static void PushValue(PropertyUpdatePropertyData sourceProperty, INotifyPropertyChanged sourceObject, PropertyUpdatePropertyData targetProperty, INotifyPropertyChanged targetObject)
        {
            // Copies through reflection with no conversion; the source value must be assignable to
            // the target property's type, or SetValue throws.
            object value = sourceProperty.Property.GetValue(sourceObject, null);
            targetProperty.Property.SetValue(targetObject, value, null);
        }
    }
}
