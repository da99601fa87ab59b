/*
 * Holds reflection results for one type: its property metadata, its PropertyStorageAttribute list
 * and its data serializer source attributes. The property and serializer lists are computed on
 * first read and reused afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlviVik.XAMLUtilities
{
    public class PropertyUpdateTypeData
    {
        public PropertyUpdateTypeData(Type type)
        {
            this.Type = type;
            PropertyData = new Dictionary<string, PropertyUpdatePropertyData>();
        }

        public System.Type Type { get; set; }

        private PropertyUpdatePropertyData[] allProperties;
        private IDataSerializerSource[] dataSerializerSources;
        public PropertyStorageAttribute[] TypePropertyStores
        {
            // Not cached: every read builds a new array.
            get { return PropertyUpdateData.GetAttributes(Type).ToArray(); }
        }

        public Dictionary<string, PropertyUpdatePropertyData> PropertyData { get; private set; }

        public PropertyUpdatePropertyData[] AllProperties
        {
            get
            {
                if (allProperties == null)
                {
                    // Indexers are skipped, and each property resolves to the entry of the type
                    // that declares it, so an inherited property shares the base type's entry.
                    allProperties = Type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Where(pi => pi.GetIndexParameters().Length == 0)
                        .Select(pi => PropertyUpdateData.GetPropertyUpdateData(pi.DeclaringType, pi.Name)).ToArray();
                }
                return allProperties;
            }
        }

        public IDataSerializerSource[] DataSerializerSources
        {
            get
            {
                if (dataSerializerSources == null)
                {
                    // Inherited attributes are included; the array holds only attributes that
                    // implement IDataSerializerSource.
                    dataSerializerSources = (IDataSerializerSource[])Type.GetCustomAttributes(typeof(IDataSerializerSource), true);
                }
                return dataSerializerSources;
            }
        }
    }
}
