/*
 * Attaches property-change and collection-change handlers keyed by EventKey, either directly on
 * the event or through WPF's weak event managers, chosen by key.Weak. A static dictionary counts
 * registrations per key and shares one EventListener per key; each Add subscribes that listener
 * again and each Remove detaches it once and lowers the count. A one-second DispatcherTimer purges
 * entries whose key is no longer alive unless purging is suspended, and listeners drop events once
 * their key is not alive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Xps;
using System.Windows.Xps.Serialization;
using System.Windows.Xps.Packaging;
using System.Windows.Automation.Peers;
using System.Windows.Threading;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;

namespace AlviVik.XAMLUtilities {
  public static class WeakEventHelpers {
    /// <summary>
    /// Maps each key to its registration count and shared listener; entries leave when the count
    /// reaches zero or the purge finds the key dead.
    /// </summary>
    private static Dictionary<EventKey, KeyValuePair<int, IEventListener>> activeListeners = new Dictionary<EventKey, KeyValuePair<int, IEventListener>>();
    /// <summary>
    /// Bound to the dispatcher of whichever thread first touches this class; PurgeList runs there
    /// at DataBind priority about once a second.
    /// </summary>
    private static DispatcherTimer timer = new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.DataBind, PurgeList, Dispatcher.CurrentDispatcher);

    static WeakEventHelpers() {
      timer.Start();
    }

    private static KeyValuePair<int, IEventListener>? GetExistingListener<TEventArgs>(EventKey key) where TEventArgs : EventArgs {
      KeyValuePair<int, IEventListener> rVal;
      if (activeListeners.TryGetValue(key, out rVal)) {
        return rVal;
      }
      return null;
    }

    /// <summary>
    /// Reference counting: the first call for a key creates the listener with this handler; later
    /// calls reuse it, ignore their handler and only raise the count. Example: two registrations
    /// give count 2, one unregister gives 1, the second removes the entry.
    /// </summary>
    private static IEventListener RegisterListener<TEventArgs>(EventKey key, EventListenerHandler<TEventArgs> handler) where TEventArgs : EventArgs {
      var entry = GetExistingListener<TEventArgs>(key);
      IEventListener listener;
      if (!entry.HasValue) {
        var el = new EventListener<TEventArgs>(handler);
        el.Key = key;
        listener = el;
        // Count 0 here so the shared increment below yields 1.
        entry = new KeyValuePair<int, IEventListener>(0, el);
      }
      else {
        listener = entry.Value.Value;
      }
      activeListeners[key] = new KeyValuePair<int, IEventListener>(entry.Value.Key + 1, listener);
      return listener;
    }

    /// <summary>
    /// Returns the listener even when the count stays above zero, so each Remove detaches one of
    /// the subscriptions made by each Add; an unknown key returns null and nothing is detached.
    /// </summary>
    private static IEventListener UnregisterListener(EventKey key) {
      KeyValuePair<int, IEventListener> rVal;
      if (!activeListeners.TryGetValue(key, out rVal)) {
        return null;
      }
      if (rVal.Key == 1) {
        activeListeners.Remove(key);
      }
      else {
        activeListeners[key] = new KeyValuePair<int, IEventListener>(rVal.Key - 1, rVal.Value);
      }
      return rVal.Value;
    }

    /// <summary>
    /// With a strong key the handler is wrapped to compare PropertyName, because a direct
    /// PropertyChanged subscription receives every property; the weak path passes the name to
    /// PropertyChangedEventManager instead. A null or empty name skips the wrapper, and the wrapper
    /// only matters on the first registration for a key.
    /// </summary>
    public static void AddPropertyChangedListener(this INotifyPropertyChanged dataSource, EventKey key, string propertyName, EventListenerHandler<PropertyChangedEventArgs> handler) {
      if (!key.Weak && !string.IsNullOrEmpty(propertyName)) {
        var oldHandler = handler;
        handler = delegate(object s, EventKey k, PropertyChangedEventArgs e) {
          if (e.PropertyName == propertyName) {
            oldHandler(s, k, e);
          }
        };
      }
      var listener = RegisterListener<PropertyChangedEventArgs>(key, handler);
      if (key.Weak) {
        PropertyChangedEventManager.AddListener(dataSource, listener, propertyName);
      }
      else {
        // A strong subscription keeps the listener and its handler reachable for as long as
        // dataSource is.
        dataSource.PropertyChanged += listener.FireEvent;
      }
    }

    /// <summary>
    /// Needs the same propertyName as the matching Add, since the weak manager removes by source,
    /// listener and name.
    /// </summary>
    public static void RemovePropertyChangedListener(this INotifyPropertyChanged dataSource, EventKey key, string propertyName) {
      var listener = UnregisterListener(key);
      if (listener != null) {
        if (key.Weak) {
          PropertyChangedEventManager.RemoveListener(dataSource, listener, propertyName);
        }
        else {
          dataSource.PropertyChanged -= listener.FireEvent;
        }
      }
    }

    /// <summary>
    /// Same pattern as the property version, with no filtering.
    /// </summary>
    public static void AddCollectionChangedListener(this INotifyCollectionChanged collection, EventKey key, EventListenerHandler<NotifyCollectionChangedEventArgs> handler) {
      var listener = RegisterListener<NotifyCollectionChangedEventArgs>(key, handler);
      if (key.Weak) {
        CollectionChangedEventManager.AddListener(collection, listener);
      }
      else {
        collection.CollectionChanged += listener.FireEvent;
      }
    }

    public static void RemoveCollectionChangedListener(this INotifyCollectionChanged collection, EventKey key) {
      var listener = UnregisterListener(key);
      if (listener != null) {
        if (key.Weak) {
          CollectionChangedEventManager.RemoveListener(collection, listener);
        }
        else {
          collection.CollectionChanged -= listener.FireEvent;
        }
      }
    }

    /// <summary>
    /// Empty body: calling it forces the static constructor, which starts the purge timer on the
    /// calling thread's dispatcher if the class was not used yet.
    /// </summary>
    public static void StartTimer() { }

    /// <summary>
    /// A counter, so suspensions nest: each true raises it, each false lowers it, and purging
    /// resumes only when every true has been matched by a false.
    /// </summary>
    public static bool SuspendPurge {
      get { return suspendPurgeCount != 0; }
      set { 
        if (value) { 
          suspendPurgeCount++; 
        } else { 
          suspendPurgeCount--; 
        }
      }
    }
    private static int suspendPurgeCount = 0;

    /// <summary>
    /// Dead keys are copied into an array first because removing from a Dictionary while
    /// enumerating its Keys throws.
    /// </summary>
    public static void PurgeList(object sender, EventArgs e) {
      if (SuspendPurge) { return; }
      var list = activeListeners.Keys.Where(key => !key.IsAlive).ToArray();
      foreach (var key in list) {
        activeListeners.Remove(key);
      }
    }
  }

  /// <summary>
  /// Holds the handler chain for one key and is the object both weak managers and direct events
  /// deliver to.
  /// </summary>
  public class EventListener<TEventArgs> : IWeakEventListener, IEventListener where TEventArgs : EventArgs {
    public EventKey Key { get; set; }

    private EventListenerHandler<TEventArgs> eventReceived = null;
    public event EventListenerHandler<TEventArgs> EventReceived {
      add { eventReceived += value; }
      remove { eventReceived -= value; }
    }

    public EventListener(EventListenerHandler<TEventArgs> eventReceived) {
      this.EventReceived += eventReceived;
    }

    #region IWeakEventListener Members

    /// <summary>
    /// Returns true in every case, so the manager sees the event as handled even when it was
    /// dropped for a dead key.
    /// </summary>
    public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e) {
      if (Key.IsAlive) {
        // e as TEventArgs yields null for args of another type, so handlers get null rather than a
        // cast exception.
        eventReceived(sender, Key, e as TEventArgs);
      }
      return true;
    }

    #endregion

    #region IEventListener Members

    /// <summary>
    /// Target of the strong subscriptions, with the same dead-key rule as the weak path.
    /// </summary>
    public void FireEvent(object sender, EventArgs e) {
      if (Key.IsAlive) {
        eventReceived(sender, Key, e as TEventArgs);
      }
    }

    #endregion
  }

}
