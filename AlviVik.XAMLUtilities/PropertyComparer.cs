/*
 * Sorts objects by the value of one named property, read through a getter wrapper from
 * MethodCacheAttributeHelpers, and also serves as a typed equality comparer. The property is
 * looked up by name on ElementType, or failing that on the runtime types of the compared items.
 * Setting ElementType clears PropertyName, and setting PropertyName clears the found property, so
 * changing either forces a fresh lookup on the next comparison. SetParameters fills type, name and
 * direction from an ICollectionView and reports whether anything changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace AlviVik.XAMLUtilities
{
    public class PropertyComparer : DirectionalComparer
    {
        private Type elementType;
        private PropertyInfo property;
        private Func<object, object> method;
        private string propertyName;

        public Type ElementType
        {
            get { return elementType; }
            set
            {
                // Only a real change resets; assigning the same type keeps the name and the cached
                // property.
                if (elementType != value)
                {
                    elementType = value;

                    // reinitialize all the rest of the fields in the class
                    PropertyName = null;
                }
            }
        }

        public string PropertyName
        {
            get { return propertyName; }
            set
            {
                if (propertyName != value)
                {
                    propertyName = value;

                    // reinitialize all the rest of the fields in the class
                    property = null;
                }
            }
        }

        protected void RefreshProperty(Type type)
        {
            if (propertyName != null && type != null)
            {
                property = type.GetProperty(PropertyName);

                // Type.GetProperty on an interface does not search the interfaces it extends, so
                // those are tried in GetInterfaces order and the first match wins.
                if (property == null && type.IsInterface)
                {
                    foreach (Type child in type.GetInterfaces())
                    {
                        if ((property = child.GetProperty(PropertyName)) != null)
                            break;
                    }
                }
            }
            else
            {
                property = null;
            }

            method = null;   // so that the method will need to be recreated
        }

        protected Func<object, object> Method
        {
            get
            {
                if (property != null)
                {
                    // Cache it based on the declaring type for the property, not the reflected type.
                    return MethodCacheAttributeHelpers.GenerateMethodWrapper<Func<object, object>>(property.DeclaringType, ref method, property.GetGetMethod());
                }

                return null;
            }
        }

        /// <summary>
        /// The lookup falls back in order: ElementType, then x's runtime type, then y's. Once
        /// found, the property stays cached for later pairs, even of other runtime types, until the
        /// name or type changes. If no type has the property, every pair compares equal (0).
        /// </summary>
        protected override int CompareInternal(object x, object y)
        {
            if (Method == null)
            {
                RefreshProperty(ElementType);
                if (Method == null)
                {
                    RefreshProperty(x.GetType());
                    if (Method == null)
                    {
                        RefreshProperty(y.GetType());
                        if (Method == null)
                            return 0;
                    }
                }
            }

            object a = method(x);
            object b = method(y);

            // A non-null left value that implements IComparable decides; otherwise
            // Comparer.Default handles it, which orders null before non-null, e.g. (null, 5) gives
            // a negative result.
            IComparable comparable = a as IComparable;
            if (comparable != null)
            {
                return comparable.CompareTo(b);
            }

            return Comparer.Default.Compare(a, b);
        }

        /// <summary>
        /// Returns true and applies all three values when the view's element type, the property
        /// name or the direction differs from the current ones. For example, flipping only
        /// Ascending to Descending returns true but keeps the cached property, because the
        /// unchanged setters do nothing.
        /// </summary>
        public bool SetParameters(ICollectionView view, ListSortDirection? direction, string sortProperty)
        {
            Type elementType = ListHelpers.GetElementType(view.SourceCollection);
            ListSortDirection? sort = SortDirection;
            if (ElementType != elementType || PropertyName != sortProperty || sort != direction)
            {
                ElementType = ListHelpers.GetElementType(view.SourceCollection);
                PropertyName = sortProperty;
                SortDirection = direction;
                return true;
            }

            return false;
        }

    }

    /// <summary>
    /// Binds ElementType to TElementType at construction, so lookups start from the static type.
    /// </summary>
    public class PropertyComparer<TElementType> : PropertyComparer, IEqualityComparer<TElementType>
    {
        public PropertyComparer()
            : base()
        {
            ElementType = typeof(TElementType);
        }

        bool IEqualityComparer<TElementType>.Equals(TElementType x, TElementType y)
        {
            return Object.Equals(x, y);
        }

        /// <summary>
        /// The hash uses the property value while Equals uses object equality, so two equal objects
        /// always share a hash, but equal hashes do not imply equality. A null value, or a
        /// property not found on ElementType, hashes to 0.
        /// </summary>
        int IEqualityComparer<TElementType>.GetHashCode(TElementType obj)
        {
            // Refreshes only from ElementType, never from obj's runtime type as CompareInternal
            // can.
            if (Method == null)
                RefreshProperty(ElementType);
            return Method?.Invoke(obj)?.GetHashCode() ?? 0;
        }
    }

}
