/*
 * Lets a command source in XAML re-evaluate CanExecute whenever its CommandParameter changes.
 * Setting the attached MonitorCommandParameter flag passes the element, the flag and
 * ButtonBase.CommandParameterProperty to BindableValue.EnableBoundPropertyChanged, with
 * UpdateCanExecuteChanged as the callback; clearing the flag passes false through the same call.
 * The callback asks the element's command to re-query: routed commands through CommandManager, and
 * INamedCommand implementations through their own event.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows;
using AlviVik.XAMLUtilities;
using System.Windows.Controls;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Attached properties that make a command source re-query its command
    /// whenever its CommandParameter changes.
    /// </summary>
    public static class CommandBehavior
    {
        // Using a DependencyProperty as the backing store for MonitorCommandParameterValue.
        public static readonly DependencyProperty MonitorCommandParameterValueProperty =
            DependencyProperty.RegisterAttached("MonitorCommandParameterValue", typeof(BindableValue), typeof(CommandBehavior), new UIPropertyMetadata(null));

        public static BindableValue GetMonitorCommandParameterValue(DependencyObject obj)
        {
            return (BindableValue)obj.GetValue(MonitorCommandParameterValueProperty);
        }

        public static void SetMonitorCommandParameterValue(DependencyObject obj, BindableValue value)
        {
            obj.SetValue(MonitorCommandParameterValueProperty, value);
        }

        /// <summary>
        /// Defaults to false; every change of the flag, including back to false, runs
        /// MonitorCommandParameterChanged.
        /// </summary>
        public static readonly DependencyProperty MonitorCommandParameterProperty =
                DependencyProperty.RegisterAttached("MonitorCommandParameter", typeof(bool), typeof(CommandBehavior),
                                                    new UIPropertyMetadata(false, MonitorCommandParameterChanged));

        /// <summary>
        /// Get the Value for MonitorCommandParameterProperty dependency property
        /// </summary>
        public static bool GetMonitorCommandParameter(this DependencyObject obj)
        {
            return (bool)obj.GetValue(MonitorCommandParameterProperty);
        }

        /// <summary>
        /// Set the Value for MonitorCommandParameterProperty dependency property
        /// </summary>
        public static void SetMonitorCommandParameter(this DependencyObject obj, bool value)
        {
            obj.SetValue(MonitorCommandParameterProperty, value);
        }

        private static void MonitorCommandParameterChanged(
                DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool newValue = (bool)e.NewValue;
            // One call covers both directions: newValue decides whether the CommandParameter watch
            // is switched on or off.
            BindableValue.EnableBoundPropertyChanged(
                d, newValue,
                ButtonBase.CommandParameterProperty,
                null,
                UpdateCanExecuteChanged);
        }



        /// <summary>
        /// Expects sender to be the element carrying the flag, as an ICommandSource such as a
        /// ButtonBase. A command that is both a RoutedCommand and an INamedCommand gets both
        /// notifications.
        /// </summary>
        private static void UpdateCanExecuteChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ICommandSource commandSource = sender as ICommandSource;

            // InvalidateRequerySuggested is global: it asks WPF to re-query CanExecute on every
            // routed-command source, not only this one.
            if (commandSource.Command is RoutedCommand)
                CommandManager.InvalidateRequerySuggested();

            INamedCommand namedCommand = commandSource.Command as INamedCommand;
            if (namedCommand != null)
                namedCommand.FireCanExecuteChanged();
        }
    }
}
