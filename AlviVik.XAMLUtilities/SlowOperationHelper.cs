/*
 * Runs a synchronous action on the calling thread while the main window shows a wait cursor and
 * Working is true, then restores both. The generic overload sends a function down that same path
 * and hands back its result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace AlviVik.XAMLUtilities
{
    public class SlowOperationHelper : NotifyPropertyChangedBase
    {
        public static readonly SlowOperationHelper Instance = new SlowOperationHelper();

        public static PropertyUpdatePropertyData WorkingProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(SlowOperationHelper), "Working");

        private bool _Working;

        private SlowOperationHelper() { }

        public bool Working
        {
            get { return WorkingProperty.GetPropertyValue<bool>(this, ref _Working); }
            private set { WorkingProperty.UpdatePropertyValue<bool>(this, ref _Working, value); }
        }

        public void DoPossiblySlowAction(string description, Action action)
        {
            FrameworkElement window = Application.Current.MainWindow;
            Cursor oldCursor = window.Cursor;
            window.Cursor = Cursors.Wait;
            Working = true;
            // The finally block restores the saved cursor and clears Working even if the action
            // throws; the exception still reaches the caller.
            try
            {
                action.Invoke();
            }
            finally
            {
                window.Cursor = oldCursor;
                Working = false;
            }
        }

        public TResultType DoPossiblySlowAction<TResultType>(string description, Func<TResultType> action)
        {
            TResultType result = default(TResultType);

            // The result is captured by the closure; if the action throws, nothing is returned and
            // the exception propagates.
            DoPossiblySlowAction(description, delegate
            {
                result = action.Invoke();
            });

            return result;
        }
    }
}
