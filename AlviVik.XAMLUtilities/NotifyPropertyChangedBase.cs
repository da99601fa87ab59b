/*
 * Base class for bindable objects whose property setters route changes through
 * UpdatePropertyValue, which either hands off to per-type PropertyUpdateData or assigns the value
 * and raises PropertyChanged itself. Notifications are sent with DataSourceOwner as the sender, so
 * a wrapped object can report changes on behalf of its owner. Handlers are added and removed with
 * a lock-free compare-and-swap loop, so subscription from several threads needs no lock.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Serialization;

namespace AlviVik.XAMLUtilities
{
	public class NotifyPropertyChangedBase: IDataSource, INotifyPropertyChanged
	{
		public NotifyPropertyChangedBase()
		{
		}

		public NotifyPropertyChangedBase(object dataSourceOwner)
		{
			this.DataSourceOwner = dataSourceOwner;
		}

		private object dataSourceOwner;

		[XmlIgnore]
		public object DataSourceOwner
		{
			// With no owner given, the object reports itself, so the event sender is never null.
			get { return this.dataSourceOwner ?? this; }
			// Looked up under the base type rather than the runtime type, so derived classes share
			// this property's update data.
			private set { this.UpdatePropertyValue<NotifyPropertyChangedBase, object>("DataSourceOwner", ref this.dataSourceOwner, value); }
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				var handler = this.propertyChanged;
				PropertyChangedEventHandler oldHandler;
				PropertyChangedEventHandler newHandler;

				// CompareExchange returns the delegate it found, which equals oldHandler only when
				// the swap succeeded; otherwise another thread changed the list, so the loop
				// recombines against the newer value.
				do {
					oldHandler = handler;
					newHandler = (PropertyChangedEventHandler) Delegate.Combine(oldHandler, value);
					handler = Interlocked.CompareExchange(ref this.propertyChanged, newHandler, oldHandler);
				} while (handler != oldHandler);
			}

			remove
			{
				var handler = this.propertyChanged;
				PropertyChangedEventHandler oldHandler;
				PropertyChangedEventHandler newHandler;

				do {
					oldHandler = handler;
					newHandler = (PropertyChangedEventHandler) Delegate.Remove(oldHandler, value);
					handler = Interlocked.CompareExchange(ref this.propertyChanged, newHandler, oldHandler);
				} while (handler != oldHandler);
			}
		}

		[NonSerialized]
		private PropertyChangedEventHandler propertyChanged;

		  public virtual void OnPropertyChanged(string propertyName)
		  {
		     // Reading the field once into a local keeps a concurrent removal of the last handler
		     // from nulling it between the check and the call.
		     var eventRef = this.propertyChanged;
		     if (eventRef != null)
		     {
		        eventRef(this.DataSourceOwner, new PropertyChangedEventArgs(propertyName));
		     }
		  }

		  public virtual bool UpdatePropertyValue<TOwnerType, TValueType>(
		     string propertyName, ref TValueType currentValue, TValueType newValue
		     )
		  {
		     // Keyed on the declared TOwnerType, whereas the overload below searches the owner's
		     // runtime type.
		     var propertyUpdatePropertyData = PropertyUpdateData.GetPropertyUpdateData(typeof(TOwnerType), propertyName);
		     return propertyUpdatePropertyData.UpdatePropertyValue(this, ref currentValue, newValue);
		  }

		  /// <summary>
		  /// Goes through the stores of the named property of the owner's type (the one of this
		  /// value type when a derived type hides it); a name with no property just assigns and
		  /// notifies.
		  /// </summary>
		  public bool UpdatePropertyValue<TValueType>(string propertyName, ref TValueType currentValue, TValueType newValue)
		  {
		     var propertyUpdatePropertyData = PropertyUpdateData.FindPropertyUpdateData(this.DataSourceOwner.GetType(), propertyName, typeof(TValueType));
		     if (propertyUpdatePropertyData != null)
		        return propertyUpdatePropertyData.UpdatePropertyValue(this, ref currentValue, newValue);
		     // With no matching property data, equal values (both null, for example) leave the
		     // field untouched, raise nothing and return false.
		     if (Object.Equals(currentValue, newValue))
		        return false;
		     currentValue = newValue;
		     this.OnPropertyChanged(propertyName);
		     return true;
		  }

		  /// <summary>
		  /// CallerMemberName fills propertyName with the calling member's name, e.g. "Title" when
		  /// called from the Title setter.
		  /// </summary>
		  public bool UpdatePropertyValue<TValueType>(ref TValueType currentValue, TValueType newValue, [CallerMemberName] string propertyName = null)
		  {
		     return this.UpdatePropertyValue<TValueType>(propertyName, ref currentValue, newValue);
		  }

	}
}
