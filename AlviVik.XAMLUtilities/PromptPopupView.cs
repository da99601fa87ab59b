/*
 * Builds a yes/no/cancel prompt on top of PopupView. The three buttons all wrap the inherited
 * close command's Model and differ only in the parameter they pass: true for Yes, false for No and
 * none for Cancel. SetupPrompt creates the popup around a prompt model, sets the title and sizing,
 * and labels or hides each button. The ShowPrompt overloads wrap string prompts in a StringView,
 * then either return ShowDialog's result or pass it to a callback.
 */
using System;
using System.Windows;

namespace AlviVik.XAMLUtilities
{
    public class PromptPopupView : PopupView
    {
        #region Direct Access Properties
        private CommandView yes;
        public CommandView Yes
        {
            get
            {
                if (yes == null)
                    Yes = new CommandView(this.CloseCommand.Model)
                    {
                        Parameter = true,
                        IsDefault = true
                    };

                return yes;
            }
            set { UpdatePropertyValue("Yes", ref yes, value); }
        }

        private CommandView no;
        public CommandView No
        {
            get
            {
                if (no == null)
                    No = new CommandView(this.CloseCommand.Model)
                    {
                        Parameter = false,
                        IsCancel = false
                    };

                return no;
            }
            set { UpdatePropertyValue("No", ref no, value); }
        }

        private CommandView cancel;
        public CommandView Cancel
        {
            get
            {
                // Cancel closes without a parameter, so the result is null.
                if (cancel == null)
                    Cancel = new CommandView(this.CloseCommand.Model);

                return cancel;
            }
            set { UpdatePropertyValue("Cancel", ref cancel, value); }
        }
        #endregion

        #region Constructors

        public PromptPopupView()
        {
        }

        public PromptPopupView(object model)
            : base(model)
        {
        }
        #endregion

        public static bool? ShowPrompt(string title, string prompt, string yes, string no, string cancel)
        {
            return ShowPrompt(title, new StringView(prompt), yes, no, cancel);
        }

        /// <summary>
        /// Returns PopupWindow.ShowDialog's result directly; the overloads that take an Action hand
        /// the result to the callback instead.
        /// </summary>
        public static bool? ShowPrompt(string title, object prompt, string yes, string no, string cancel)
        {
            PromptPopupView popup = SetupPrompt(title, prompt, yes, no, cancel);

            return PopupWindow.ShowDialog(popup);
        }

        public static void ShowPrompt(string title, string prompt, string yes, string no, string cancel, Action<bool?> action)
        {
            ShowPrompt(title, new StringView(prompt), yes, no, cancel, action);
        }

        public static void ShowPrompt(string title, object prompt, string yes, string no, string cancel, Action<bool?> action)
        {
            PromptPopupView popup = SetupPrompt(title, prompt, yes, no, cancel);

            PopupWindow.ShowDialog(popup, action);
        }

        /// <summary>
        /// Reading popup.Yes, No and Cancel creates the buttons on first access. For example, the
        /// labels "Save", "Discard" and null give Save and Discard buttons, with Cancel collapsed.
        /// </summary>
        public static PromptPopupView SetupPrompt(string title, object prompt, string yes, string no, string cancel)
        {
            PromptPopupView popup = new PromptPopupView(prompt)
            {
                Name = title,
                SizeToContent = SizeToContent.WidthAndHeight,
            };

            InitializeCommand(popup.Yes, yes);
            InitializeCommand(popup.No, no);
            InitializeCommand(popup.Cancel, cancel);

            return popup;
        }

        /// <summary>
        /// A null label hides the button by collapsing it. Any other label, an empty one included,
        /// becomes both its Name and its Description.
        /// </summary>
        private static void InitializeCommand(CommandView command, string text)
        {
            if (text != null)
            {
                command.Description = command.Name = text;
                return;
            }
            command.Visibility = Visibility.Collapsed;
        }
    }
}
