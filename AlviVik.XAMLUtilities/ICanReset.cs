/*
 * Resettable object with change notification, reset texts and a SameAfterReset flag.
 */
using System;
using System.ComponentModel;

namespace AlviVik.XAMLUtilities {
  public interface ICanReset : INotifyPropertyChanged {
    void Reset();
    bool SameAfterReset { get; }
		String ResetDescription { get; }
		string ResetConfirmationString { get; }
  }
}
