/*
 * Keeps copies of objects sent from elsewhere in the app. The CopyToHoldingPen command clones its
 * ICloneable parameter into ClipboardItems, and Clipboard wraps that same list in a list view that
 * allows drag, drop, remove and reset but not add. Both properties are built lazily on first read
 * and stored through UpdatePropertyValue, so a change notice fires when they are created.
 * Clipboard reads ClipboardItems while it is being built, so the two share one list unless a
 * setter later replaces either of them.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace AdventureTools.Core.ViewModel
{
    public class HoldingPen : AlviVik.XAMLUtilities.TemplateViewBase, AlviVik.XAMLUtilities.IDescribedObject
    {
        public HoldingPen()
        {
            Name = @"Holding Pen";
            Icon = new AlviVik.XAMLUtilities.IconView(IconKeys.HoldingPenIconKey);
        }

        AlviVik.XAMLUtilities.ListViewModel clipboard;
        [AlviVik.XAMLUtilities.OwnedObject]
        public AlviVik.XAMLUtilities.ListViewModel Clipboard
        {
            get
            {
                // Assigning through the property setter rather than the field lets
                // UpdatePropertyValue raise the change notice. The cast below requires the list's
                // DeleteCommand to be a DeleteCommand, or it throws InvalidCastException.
                if(clipboard == null )
                {
                    Clipboard = new AlviVik.XAMLUtilities.ListViewModel(ClipboardItems)
                    {
                        AllowDrag = true,
                        AllowDrop = true,
                        ItemContainerStyleSelector = new AlviVik.XAMLUtilities.ByKeyStyleSelector("ExpandedSummaryListItemStyle"),
                        AllowAdd = false,
                        AllowRemove = true,
                        AllowReset = true,
                        ResetConfirmationString = @"Are you sure you want to remove all items from the Holding Pen?"
                    };

                    ((AlviVik.XAMLUtilities.DeleteCommand)Clipboard.DeleteCommand).RespectOfficialItems = false;
                }

                return clipboard;
            }

            set
            {
                this.UpdatePropertyValue(nameof(Clipboard), ref clipboard, value);
            }
        }

        AlviVik.XAMLUtilities.ObservableList<object> clipboardItems;
        [AlviVik.XAMLUtilities.OwnedList]
        public AlviVik.XAMLUtilities.ObservableList<object> ClipboardItems
        {
            get
            {
                if(clipboardItems == null)
                {
                    ClipboardItems = new AlviVik.XAMLUtilities.ObservableList<object>();
                }

                return clipboardItems;
            }

            set
            {
                this.UpdatePropertyValue(nameof(ClipboardItems), ref clipboardItems, value);
            }
        }

        /// <summary>
        /// Files dropped on the pen are ignored.
        /// </summary>
        public override void AcceptFileDrop(string[] fileNames)
        {
            //intentionally blank
        }

        ICommand copyToHoldingPen;

        public ICommand CopyToHoldingPen
        {
            get
            {
                if( copyToHoldingPen == null )
                {
                    // The command is typed on ICloneable, so the pen gets whatever Clone() returns
                    // rather than the sent object itself. A null parameter adds nothing.
                    copyToHoldingPen = new AlviVik.XAMLUtilities.DelegateCommand<ICloneable>()
                    {
                        Icon = new AlviVik.XAMLUtilities.IconView(IconKeys.CopyToHoldingPenCommandIconKey),
                        Name = @"Send to Holding Pen",
                        Description = "Send to Holding Pen",
                        Execute = (p) =>
                        {
                            //ignore null parameters
                            if(p == null)
                            { return; }

                            ClipboardItems.Add(p.Clone());
                        }
                    };
                }

                return copyToHoldingPen;
            }
        }

        public string Description => "View Holding Pen";
    }
}
