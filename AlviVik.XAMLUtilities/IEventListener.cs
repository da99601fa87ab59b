/*
 * Listener that WPF weak event managers and direct FireEvent calls both reach, plus a handler
 * delegate that also receives the EventKey.
 */
using System;
using System.Windows;

namespace AlviVik.XAMLUtilities {
  public delegate void EventListenerHandler<TEventArgs>(object sender, EventKey key, TEventArgs e) where TEventArgs : EventArgs;

  public interface IEventListener : IWeakEventListener {
    void FireEvent(object sender, EventArgs e);
  }
}
