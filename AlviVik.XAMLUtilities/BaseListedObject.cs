/*
 * Keeps a reference to the list that holds this owned object and raises a change notification when
 * that reference is replaced. ParentView returns the WPF default collection view for that list,
 * and the untyped interface property maps plain IList values onto the typed one.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Owned object within a list of other objects
    /// </summary>
    public class BaseListedObject<TParentType, TListType> : BaseOwnedObject<TParentType>, IListedObject
        where TParentType : class
        where TListType : class, System.Collections.IList
    {
        public BaseListedObject()
            : base()
        {

        }

        TListType parentList;
        public TListType ParentList
        {
            get
            {
                return parentList;
            }
            set
            {
                this.UpdatePropertyValue<BaseListedObject<TParentType, TListType>, TListType>("ParentList", ref parentList, value);
            }
        }

        public System.ComponentModel.ICollectionView ParentView
        {
            get { return System.Windows.Data.CollectionViewSource.GetDefaultView(ParentList); }
        }

        System.Collections.IList IListedObject.ParentList
        {
            get { return ParentList; }
            // A list that is not a TListType is stored as null instead of being rejected.
            set { ParentList = value as TListType; }
        }
    }
}
