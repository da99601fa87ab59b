/*
 * Chooses, per data type and instance, a root serializer and the inner serializers, and can skip
 * the default serializers.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Collections;

namespace AlviVik.XAMLUtilities {
  public interface IDataSerializerSource {
    IRootDataSerializer GetRootSerializer(Type dataType, object data);

    IEnumerable<IDataSerializer> GetSerializers(Type dataType, object data);

    bool SkipDefaultSerializers { get; }
    
  }
}
