/*
 * Application-wide view model that registers itself as the static Current instance and exposes the
 * change-state command, header, start screen, holding pen, info view and right pane. Most parts
 * are created on first read by assigning through their own setter, so creation takes the same
 * property update path as any later assignment. Fade is set to 0.5 only while FadeOut runs an
 * action. CreateRightPaneContent is abstract, and Save and AcceptFileDrop do nothing unless
 * overridden.
 */
namespace AdventureTools.Core.ViewModel
{
    using System;
    using System.Windows.Input;
    using AlviVik.XAMLUtilities;
    using System.Windows.Controls;
    using System.Windows;

    public abstract partial class ApplicationViewModel : 
        AlviVik.XAMLUtilities.BaseOwnedObject, 
        IHaveState, 
        IViewModel,
        IApplicationViewModel
    {
        public ApplicationViewModel()
        {
            // Each construction replaces Current, so with several instances the last one built is
            // the one returned.
            Current = this;
        }
        static ApplicationViewModel current;

        public static ApplicationViewModel Current
        {
            get
            {
                return current;
            }
            private set
            {
                current = value;
            }
        }

        string viewID;


        public string ViewID
        {
            get
            {
                return viewID;
            }
            set
            {
                this.UpdatePropertyValue("ViewID", ref viewID, value);
            }
        }

        double _Fade;

        public double Fade
        {
            get
            {
                return FadeProperty.GetPropertyValue(this, ref _Fade);
            }
            set
            {
                FadeProperty.UpdatePropertyValue(this, ref _Fade, value);
            }
        }

        public void FadeOut(Action action)
        {
            // finally sets Fade back to 0 even if the action throws; a nested call resets it to 0
            // when its inner action ends, before the outer one finishes.
            Fade = 0.5;
            try
            {
                action();
            }
            finally
            {
                Fade = 0;
            }
        }

        public TResultType FadeOut<TResultType>(Func<TResultType> action)
        {
            TResultType result = default(TResultType);
            // Captures the function's result in a closure around the void overload; if the
            // function throws, the exception passes through and nothing is returned.
            FadeOut(() =>
            {
                result = action();
            });
            return result;
        }

        ICommand changeStateCommand;
        [OwnedObject]
        [NameObject]
        public ICommand ChangeStateCommand
        {
            get
            {
                // The first read builds a ChangeStateCommand and stores it through the private
                // setter.
                if (changeStateCommand == null)
                {
                    ChangeStateCommand = new ChangeStateCommand();
                }
                return changeStateCommand;
            }
            private set
            {
                this.UpdatePropertyValue("ChangeStateCommand", ref changeStateCommand, value);
            }
        }

        object applicationHeader;
        [OwnedObject]
        [NameObject]
        public object ApplicationHeader
        {
            get
            {
                return applicationHeader;
            }
            set
            {
                this.UpdatePropertyValue("ApplicationHeader", ref applicationHeader, value);
            }
        }

        StartScreenState startScreen;
        [NameObject]
        [OwnedObject]
        public StartScreenState StartScreen
        {
            get
            {
                // CreateCurrentState returns this property, so asking for the initial current
                // state also creates the start screen if needed.
                if (startScreen == null)
                {
                    StartScreen = new StartScreenState();
                }
                return startScreen;
            }
            set
            {
                this.UpdatePropertyValue("StartScreen", ref startScreen, value);
            }
        }

        HoldingPen holdingPen;
        [OwnedObject]
        public HoldingPen HoldingPen
        {
            get
            {
                if (holdingPen == null)
                {
                    this.HoldingPen = new HoldingPen();
                }
                return holdingPen;
            }
            set
            {
                this.UpdatePropertyValue("HoldingPen", ref holdingPen, value);
            }
        }

        InfoView infoView;
        public InfoView InfoView
        {
            get
            {
                if (infoView == null)
                {
                    InfoView = new InfoView();
                }
                return infoView;
            }
            set
            {
                this.UpdatePropertyValue("InfoView", ref infoView, value);
            }
        }

        TabbedStateView _RightPaneContent;

        [LazyAttribute]
        [NameObject]
        [OwnedObject]
        public TabbedStateView RightPaneContent
        {
            get
            {
                return RightPaneContentProperty.GetPropertyValue(this, ref _RightPaneContent);
            }
            set
            {
                RightPaneContentProperty.UpdatePropertyValue(this, ref _RightPaneContent, value);
            }
        }

        /// <summary>
        /// Derived classes must implement this and return the TabbedStateView type that
        /// RightPaneContent holds.
        /// </summary>
        protected abstract TabbedStateView CreateRightPaneContent();

        /// <summary>
        /// Both are empty by default, so calling them on a class that does not override them has no
        /// effect.
        /// </summary>
        public virtual void Save()
        {
        }

        public virtual void AcceptFileDrop(string[] fileNames)
        {
        }

        object IViewModel.DragModel
        {
            get
            {
                // No drag model is offered through the IViewModel interface.
                return null;
            }
        }
    }
}
