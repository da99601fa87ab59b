/*
 * Builds the identity section of a monster editor and its printed summary.
 * CreateEditableComponents yields two lists: fixed edit fields over the Monster model, each owned
 * by this section, and the model's keyword collection as editable references. The
 * copy-to-holding-pen command is created on first read from the ApplicationViewModel found through
 * the owner chain, so an owner must be attached before it or ItemCommands is read. CreateSummary
 * takes its name, level, keyword and XP text from the owning MonsterView.
 */
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using AdventureTools.Core;
using AdventureTools.Core.Properties;
using AdventureTools.Core.ViewModel;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters.ViewModel
{
    /// <summary>
    /// Represents the basic section of a monster view model
    /// </summary>
    public class BasicMonsterDetailView : MonsterDetailView, ICreateSummary
    {
        /// <summary>
        /// Stays null until CopyToHoldingPen is first read.
        /// </summary>
        private CommandView copyToHoldingPen;

        /// <summary>
        /// Creates this detail
        /// </summary>
        public BasicMonsterDetailView(Monster model) : base(model)
        {
            Name = "Name and Role";
            ViewID = "Identity";
        }

        /// <summary>
        /// Attaches to the model.
        /// </summary>
        protected override void AttachToModel()
        {
            // Adds nothing to the base attach; kept as an extension point.
            base.AttachToModel();
        }

        /// <summary>
        /// Detaches from the model.
        /// </summary>
        protected override void DetachFromModel(Monster oldValue)
        {
            base.DetachFromModel(oldValue);
        }

        /// <summary>
        /// Instantiates a monster view
        /// </summary>
        protected override ICopyable InstantiateClone()
        {
            // The clone target is a fresh MonsterView rather than another detail section.
            return new MonsterView();
        }

        /// <summary>
        /// The command to use to copy to the holding pen.
        /// </summary>
        [OwnedObject]
        public CommandView CopyToHoldingPen
        {
            get
            {
                if (copyToHoldingPen == null)
                {
                    // Assigned through the property setter so UpdatePropertyValue runs on
                    // creation. The command has an empty Name and uses its default parameter.
                    CopyToHoldingPen = new CommandView(this.GetOwner<ApplicationViewModel>().HoldingPen.CopyToHoldingPen) { Name = string.Empty, UseDefaultParameter = true };
                }
                return copyToHoldingPen;
            }
            set { this.UpdatePropertyValue("CopyToHoldingPen", ref copyToHoldingPen, value); }
        }

        //Get the command list
        /// <summary>
        /// Gets the item commands associated with this object.
        /// </summary>
        public IEnumerable<CommandView> ItemCommands
        {
            get
            {
                // Yields exactly one command, and reading it triggers the lazy creation above.
                yield return CopyToHoldingPen;
            }
        }

        /// <summary>
        /// A new set of views is built on every enumeration, so each call yields fresh objects
        /// bound to the current Model.
        /// </summary>
        private IEnumerable<IViewModel> CreateEditFields()
        {
            yield return new SimpleEditableView("Name", new TextEditField(Model, "Name")) { InfoObject = "MonsterName" };
            // Level accepts whole numbers from 1 upward in steps of 1.
            yield return new SimpleEditableView("Level", new NumberEditField<int>(Model, "Level") { MinimumValue = 1, TickFrequency = 1 }) { InfoObject = "MonsterLevel" };
            yield return new ObjectReferenceView<GroupRole>("Secondary Role", Model.GroupRole) { InfoObject = EditableViewModel.UseThisPlaceholder };
            yield return new PrimaryRoleView<MonsterRole>("Role", Model.Role) { InfoObject = EditableViewModel.UseThisPlaceholder };
            yield return new CheckBoxView("Leader", Model, "IsLeader") { InfoObject = "Leader" };
            yield return new ObjectReferenceView<CreatureSize>(Model.Size) { Name = "Size", InfoObject = "CreatureSize" };
            yield return new ObjectReferenceView<MonsterOrigin>(Model.Origin) { Name = "Origin", InfoObject = EditableViewModel.UseThisPlaceholder };
            yield return new ObjectReferenceView<MonsterType>(Model.Type) { Name = "Type", InfoObject = EditableViewModel.UseThisPlaceholder };
            yield return new CalculatedNumberView("Experience Value", Model.Experience) { InfoObject = EditableViewModel.UseThisPlaceholder };
        }

        /// <summary>
        /// Creates the viewable components for this, including editable fields.
        /// </summary>
        protected override IEnumerable<object> CreateEditableComponents()
        {
            // ForEach sets this section as each edit view's Owner as the list receives it. Add,
            // remove and reset are switched off because the field set is fixed.
            yield return new ListViewModel("Basic Info", CreateEditFields().ForEach(vm => vm.Owner = this)) { ItemContainerStyleSelector = new ByKeyStyleSelector("EditListItemStyle"), AllowAddAndRemove = false, AllowReset = false };
            // Each keyword reference defaults to the first choice and accepts custom text. Unlike
            // Basic Info, add and remove are left at the list's defaults.
            yield return new ListViewModel("Keywords",  Model.Keywords.GetViewModel<ObjectReferenceView<MonsterKeyword, Keyword>>(this, view => { view.DefaultToFirst = true; view.AllowCustom = true; }))
            { ItemContainerStyleSelector = new ByKeyStyleSelector("EditListItemStyle"), InfoObject = typeof(MonsterKeyword) };
        }

        //ICreateSummary
        /// <summary>
        /// Creates the summary format for this object.
        /// </summary>
        public IEnumerable<Block> CreateSummary(SummaryOptions options)
        {
            // Header font size depends on the summary options, so the same monster can render at
            // different sizes.
            var fontSize = Settings.Default.GetHeaderFontSize(options);
            //Name, Level, Keywords and XP formatted into four-cell table
            var table = new Table { FontSize = fontSize };
            // Lays out two rows of two cells. The bold top row has the name on the left and the
            // level on the right. The bottom row has the keywords on the left and XP on the right.
            table.RowGroups.Add(new TableRowGroup
            {
                Rows = 
                {
                    new TableRow { FontWeight = FontWeights.Bold,
                        Cells = { new TableCell(new Paragraph(Owner.CreateNameInline())), new TableCell(new Paragraph(Owner.CreateLevelInline())) { TextAlignment = System.Windows.TextAlignment.Right } }},
                    new TableRow { Cells = { new TableCell(new Paragraph(Owner.CreateKeywordInline(options))), new TableCell(new Paragraph(Owner.CreateXPInline())) { TextAlignment = TextAlignment.Right } } }
                }
            });
            // The whole summary is this single styled table block.
            yield return table.SetStyleReference("DarkGreenPaddedCellStyle");
        }
    }
}
