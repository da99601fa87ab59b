namespace AlviVik.XAMLUtilities
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Data;

	/// <summary>
	/// Hands out one attached storage property per pair of property and key, registered on first
	/// use and kept for the process. The running counter keeps registration names unique, e.g. key
	/// "Sel" gives "0_Sel" and a later pair with the same key "1_Sel".
	/// </summary>
	internal class BindableValueStoragePropertyPool
	{
		private static Dictionary<KeyValuePair<DependencyProperty, string>, DependencyProperty> cachedProperties = new Dictionary<KeyValuePair<DependencyProperty, string>, DependencyProperty>();
		private static int valuePropertyCount = 0;
		public static DependencyProperty GetBindableValueStorageProperty(DependencyProperty property, string key)
		{
			DependencyProperty result;
			if (!cachedProperties.TryGetValue(new KeyValuePair<DependencyProperty, string>(property, key), out result))
			{
				cachedProperties[new KeyValuePair<DependencyProperty, string>(property, key)] = result = DependencyProperty.RegisterAttached(
					string.Format("{0}_{1}", valuePropertyCount++, key), typeof(BindableValue), typeof(BindableValueStoragePropertyPool), new PropertyMetadata(null));
			}
			return result;
		}
	}


	/// <summary>
	/// This class is used to store intermediate data for use in events
	/// It is required since while setting bidings we often want to attach stuff
	/// the the re-evaluation of the binding in order to validate changes but
	/// also and this is the important part while not making the object accessible
	/// an not require it to be accessible give outside code easy access to react
	/// on the changes while not being able to set the Value of the bining expression.
	/// </summary>
	/// <example>
	/// This sample shows the way to use the class for <see cref="MessageHandler.ConvertSendingField"/>
	/// <code>
	/// sender.SetBinding(sendingField, new Binding
	/// {
	///		Path = new PropertyPath(BindableValue.ValueProperty),
	///		Source = new BindableValue(sender as DependencyObject, binding.ValidateWithConverter),
	///		Converter = converter
	/// });
	/// </code>
	/// c.f. also BindableRun
	/// </example>
	public class BindableValue : DependencyObject
	{
		/// <summary>
		/// RealSender is passed as sender to ValueChanged handlers in place of this object.
		/// </summary>
		public BindableValue(DependencyObject realSender)
		{
			RealSender = realSender;
		}

		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(object), typeof(BindableValue), new PropertyMetadata(null, OnValueChanged));

		public object Value
		{
			get { return GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public DependencyObject RealSender { get; set; }

		/// <summary>
		/// Since it is a small class it does not have its own seperated Value added
		/// anyway the changed value is passed along here so the event can use it
		/// </summary>
		event DependencyPropertyChangedEventHandler __Changed;

		public event DependencyPropertyChangedEventHandler ValueChanged
		{
			add
			{
				__Changed += value;
			}
			remove
			{
				__Changed -= value;
			}
		}

		/// <summary>
		/// Woking around bindinings still not being weak
		/// </summary>
		private static void OnValueChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var value = sender as BindableValue;
			if (value.__Changed != null)
				value.__Changed(value.RealSender, e);
		}

		/// <summary>
		/// The handler is attached before the binding is set, so the first transfer of a non-null
		/// source value already raises it.
		/// </summary>
		public static BindableValue FromProperty(DependencyObject source, DependencyProperty property, DependencyPropertyChangedEventHandler valueChanged)
		{
			var result = new BindableValue(source);
			result.ValueChanged += valueChanged;

			BindingOperations.SetBinding(result, BindableValue.ValueProperty, new Binding
			{
				Path = new PropertyPath(property),
				Source = source
			});
			return result;
		}

		/// <summary>
		/// The BindableValue lives in a storage property on owner, one per property and key.
		/// Enabling twice keeps the first handler; disabling removes the binding and the stored
		/// value.
		/// </summary>
		public static void EnableBoundPropertyChanged(DependencyObject owner, bool isEnabled, DependencyProperty property, string key, DependencyPropertyChangedEventHandler valueChanged)
		{
			var property2Use = BindableValueStoragePropertyPool.GetBindableValueStorageProperty(property, key);
			BindableValue value = owner.GetValue(property2Use) as BindableValue;
			if (isEnabled)
			{
				if (value == null) // Only add it if its not cached already
				{
					value = BindableValue.FromProperty(owner, property, valueChanged);
					owner.SetValue(property2Use, value);
				}
			}
			else if (value != null)
			{
				// The handler stays attached, so clearing a non-null value raises ValueChanged
				// once more with null.
				value.Clear();
				owner.SetValue(property2Use, null);
			}
		}

		public void Clear()
		{
			this.ClearValue(BindableValue.ValueProperty);
		}
	}
}
