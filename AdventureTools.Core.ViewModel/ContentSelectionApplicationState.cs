/*
 * Provides shared commands and list setup for screens that edit a selectable list of content. Each
 * instance has its own edit command, created on first read. The copy commands are static and
 * shared by every list. Copy, CopyAsText and CopyAsRtf are built once in the static constructor,
 * and CopyAsImage is built on first read. InitializeMainObjectList fills a list's item menu from
 * these shared commands, the list's own commands and the owning application's holding pen.
 */
using System;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Windows;

namespace AdventureTools.Core.ViewModel
{
    using System.Collections.Generic;
    using Core.Properties;
    using AlviVik.XAMLUtilities;

    public class ContentSelectionApplicationState : ApplicationState, IEditableState
    {
        EditCommand editCommand;
        [OwnedObject]
        public EditCommand EditCommand
        {
            get
            {
                if (editCommand is null)
                {
                    // This assigns through the setter rather than the field, so
                    // UpdatePropertyValue runs for the new command.
                    EditCommand = new EditCommand();
                }
                return editCommand;
            }
            set => UpdatePropertyValue(nameof(EditCommand), ref editCommand, value);
        }

        public static ItemsControl CreateListView()
        {
            var retVal = new ListView { SelectionMode = SelectionMode.Single };
            // A resource reference is used instead of a fixed brush, so the background follows
            // later changes to the "Infobox Blend" resource.
            retVal.SetResourceReference(Panel.BackgroundProperty, "Infobox Blend");
            retVal.SelectionChanged += SelectionChanged;
            return retVal;
        }

        private static void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var lv = sender as ListBox;
            // Only the first newly selected item is scrolled to. The loop returns after one pass
            // and does nothing when AddedItems is empty.
            foreach (var ai in e.AddedItems)
            {
                lv.ScrollIntoView(ai);
                return;
            }
        }

        static CopyCommand copyAsImage;

        public static CopyCommand CopyAsImage
        {
            get
            {
                if (copyAsImage is null)
                {
                    copyAsImage = new CopyCommand
                    {
                        Icon = new IconView(StandardIconKeys.DefaultIconKey),
                        Name = "Copy as Image",
                        Width = Settings.Default.UseLargeFonts ? 552 : 368,
                        Formats = { DataFormats.Bitmap },
                    };
                }
                return copyAsImage;
            }
        }

        static ContentSelectionApplicationState()
        {
            Copy = new CopyCommand
            {
                Name = "Copy",
                Width = Settings.Default.UseLargeFonts ? 552 : 368,
                Formats = { DataFormats.Text, DataFormats.Rtf, DataFormats.Bitmap },
            };

            CopyAsText = new CopyCommand
            {
                Name = "Copy as Text",
                Width = Settings.Default.UseLargeFonts ? 552 : 368,
                Formats = { DataFormats.Text },
            };

            CopyAsRtf = new CopyCommand
            {
                Icon = new IconView(StandardIconKeys.DefaultIconKey),
                Name = "Copy as Rich Text",
                Width = Settings.Default.UseLargeFonts ? 552 : 368,
                Formats = { DataFormats.Text, DataFormats.Rtf },
            };
        }

        public static readonly CopyCommand Copy;
        public static readonly CopyCommand CopyAsText;
        public static readonly CopyCommand CopyAsRtf;
        /// <summary>
        /// Both casts require the list's DeleteCommand to be a concrete DeleteCommand. Deletion is
        /// set to save and to prompt first.
        /// </summary>
        public static void InitializeMainObjectList(IOwnedObject owned, FilterableList filterable, string delete_description, string edit_description)
        {
            ((DeleteCommand)filterable.List.DeleteCommand).Save = true;
            ((DeleteCommand)filterable.List.DeleteCommand).Prompt = true;
            // The order of these additions is the order of the item commands: copy-for-edit, edit,
            // copy, a "Copy as..." submenu, holding pen, delete.
            filterable.List.ItemCommands.Add(new CommandView(filterable.List.EditCopyCommand));
            filterable.List.ItemCommands.Add(new CommandView(filterable.List.EditCommand) { Name = edit_description });
            filterable.List.ItemCommands.Add(new CommandView(Copy));
            filterable.List.ItemCommands.Add(new CommandView { Name = "Copy as...", SubCommands = { new CommandView(CopyAsText), new CommandView(CopyAsRtf), new CommandView(CopyAsImage) } });
            // The object passed as owned must have an ApplicationViewModel in its owner chain to
            // reach the holding pen.
            filterable.List.ItemCommands.Add(new CommandView(owned.GetOwner<ApplicationViewModel>().HoldingPen.CopyToHoldingPen));
            filterable.List.ItemCommands.Add(new CommandView(filterable.List.DeleteCommand) { Name = delete_description });
            filterable.List.DefaultCommand = filterable.List.EditCommand;
        }

        /// <summary>
        /// Subclasses override this to supply a different left pane. The default is an empty
        /// EditView.
        /// </summary>
        protected virtual IWrapperViewModel CreateLeftPane()
        {
            return new EditView();
        }
    }
}
