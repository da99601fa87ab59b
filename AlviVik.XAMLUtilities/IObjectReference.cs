/*
 * Owned reference to an object by string ID, exposing the object, its type, a model root type and
 * choices; the generic form types the object as an IDataItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace AlviVik.XAMLUtilities {
  public interface IObjectReference : IOwnedObject {
    string ReferencedID {
      get;
      set;
    }

    object ReferencedObject {
      get;
      set;
    }

    Type ReferencedObjectType { get; }

    Type ModelRootType { get; }

    IEnumerable Choices { get; }
  }

  public interface IObjectReference<TObjectType> : IObjectReference 
    where TObjectType : IDataItem {
    new TObjectType ReferencedObject { get; set; }
  }
}
