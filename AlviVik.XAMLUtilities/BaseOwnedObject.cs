using System;
using System.ComponentModel;
using AlviVik.XAMLUtilities.Properties;
using System.Windows;

namespace AlviVik.XAMLUtilities
{
	public class BaseOwnedObject : BaseOwnedObject<object>
	{
	}

	//this is intended for borrowed objects (objects that are in the model but actually owned by another object)
	//so that the original object can still update and this object can reflect the changes in the original object
	public class BorrowedObject<TObjectType> : BaseOwnedObject
		where TObjectType : IOwnedObject
	{
		/// <summary>
		/// The copy is owned by this wrapper, not by the original's owner, and it is refreshed
		/// whenever the original changes.
		/// </summary>
		public BorrowedObject(TObjectType original)
		{
			CopiedObject = (TObjectType)ListHelpers.Clone(original, null);
			CopiedObject.Owner = this;
			lastUpdated = DateTime.Now;
			// The listener is weak, so the original does not keep this wrapper alive.
			WeakEventHelpers.AddPropertyChangedListener((INotifyPropertyChanged)original, new EventKey(true, this, original), string.Empty, OriginalObject_PropertyChanged);
		}

		private DateTime lastUpdated;
		private DateTime lastChanged;

		private static void OriginalObject_PropertyChanged(object sender, EventKey key, PropertyChangedEventArgs e)
		{
			BorrowedObject<TObjectType> borrowedSelf = key.GetValue<BorrowedObject<TObjectType>>(0);
			// While a refresh is already queued and has not run yet, further changes are dropped,
			// because the queued clone will pick them up.
			if(borrowedSelf.lastUpdated < borrowedSelf.lastChanged)
			{
				return;
			}
			borrowedSelf.lastChanged = DateTime.Now;
			// The clone runs on the UI dispatcher, because the copy is bound to the view; this
			// requires a main window to exist.
			Application.Current.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
				{
					ListHelpers.Clone(sender, borrowedSelf.CopiedObject);
					borrowedSelf.lastUpdated = DateTime.Now;
				}));
		}

		[OwnedObject(Weak = true)]
		public TObjectType CopiedObject
		{
			get
			{
				return CopiedObjectProperty.GetPropertyValue<TObjectType>(this, ref _CopiedObject);
			}
			private set
			{
				CopiedObjectProperty.UpdatePropertyValue<TObjectType>(this, ref _CopiedObject, value);
			}
		}
		public static PropertyUpdatePropertyData CopiedObjectProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BorrowedObject<TObjectType>), "CopiedObject");
		private TObjectType _CopiedObject;
	}
}
