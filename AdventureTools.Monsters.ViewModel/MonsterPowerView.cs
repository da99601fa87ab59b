/*
 * Presents one monster power for display, editing and drag-and-drop. It wraps a MonsterPower
 * model, sorts the power under a group header based on its Action and Trigger, and builds the edit
 * controls and a formatted summary. The static constructor registers model listeners so that
 * Action or Trigger changes call UpdateGroupHeader. ForceGroupHeader works the other way round,
 * turning a header into an Action, and drag insertion relies on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Documents;
using System.Windows.Controls;
using AlviVik.XAMLUtilities;
using AdventureTools.Core;
using AdventureTools.Monsters.ViewModel;

namespace AdventureTools.Monsters.ViewModel
{
    public class MonsterPowerView : MonsterComponentView<MonsterPower>, IDragViewModel
    {
        static MonsterPowerView()
        {
            // Registers listeners on the Model property for this view type. Action and Trigger
            // changes call UpdateGroupHeader, and Type changes get a listener with no named
            // method.
            MonsterPowerView.ModelProperty.AddPropertyStores(typeof(MonsterPowerView), new ListenForPropertyChangedAttribute("Action") { Weak = true, MethodName = "UpdateGroupHeader" }, new ListenForPropertyChangedAttribute("Trigger") { Weak = true, MethodName = "UpdateGroupHeader" }, new ListenForPropertyChangedAttribute("Type") { Weak = true });
        }

        public MonsterPowerView() { ViewID = "Power"; }
        public MonsterPowerView(MonsterPower model) : base(model) { ViewID = "Power"; }

        public override string Type { get { return Model.Type; } }
        public override void ForceGroupHeader(string newHeader)
        {
            // "Triggered Actions" maps to "Immediate Interrupt", which UpdateGroupHeader maps back
            // to the same header, so the round trip holds.
            if (newHeader == "Triggered Actions")
            {
                Model.Action = "Immediate Interrupt";
            }
            else
            {
                // For example, "Minor Actions" becomes "Minor". "Other Powers" contains no "
                // Actions", so it is stored as the Action unchanged.
                Model.Action = newHeader.Replace(" Actions", string.Empty); // unpluralize
            }
        }

        protected void Model_TypeChanged()
        {
            OnPropertyChanged("Type");
        }

        private static string[] simpleActions = { "Minor", "Standard", "Move", "Free" };
        /// <summary>
        /// A non-null Trigger wins over any Action, even an empty Trigger string. For example,
        /// Action "minor" becomes "Minor Actions", "Opportunity" becomes "Triggered Actions", and
        /// "Short Rest" becomes "Other Powers".
        /// </summary>
        private void UpdateGroupHeader()
        {
            if (Model.Trigger != null)
            {
                GroupHeader = "Triggered Actions";
            }
            else if (Model.Action != null)
            {
                // Title-casing first lets lower-case actions such as "standard" still match the
                // list.
                int index = Array.IndexOf(simpleActions, Model.Action.ToTitleCase());
                if (index != -1)
                {
                    GroupHeader = simpleActions[index] + " Actions";
                }
                else if (Model.Action.EqualsInvariant("Immediate Interrupt") ||
                         Model.Action.EqualsInvariant("Immediate Reaction") ||
                         Model.Action.EqualsInvariant("Opportunity") ||
                         Model.Action.EqualsInvariant("Opportunity Action"))
                {
                    GroupHeader = "Triggered Actions";
                }
                else
                {
                    GroupHeader = "Other Powers";
                }
            }
            else
            {
                GroupHeader = "Other Powers";
            }
        }

        private SummaryListViewModel attacks;
        [OwnedList]
        public SummaryListViewModel Attacks
        {
            get
            {
                // The list is created lazily on first read and assigned through the setter so that
                // a change notification is raised. Deleting an attack from it prompts first.
                if (attacks == null)
                {
                    Attacks = new SummaryListViewModel("Attacks", Model.Attacks.GetViewModel<MonsterAttackView>(this)) { ItemContainerStyleSelector = new ByKeyStyleSelector("SummaryStyle") };
                    ((DeleteCommand)Attacks.DeleteCommand).Prompt = true;
                }
                return attacks;
            }
            set { this.UpdatePropertyValue("Attacks", ref attacks, value); }
        }

        // Controls
        public static string[] TypeChoices = { "None", "Melee", "Ranged", "Close Burst", "Close Blast", "Area" };
        public static string[] ActionChoices = { "Standard", "Minor", "Free", "Move", "Immediate Interrupt", "Immediate Reaction", "Opportunity", "Short Rest", "No Action" };
        public static string[] UsageChoices = { "At-Will", "Encounter", "Daily", "Recharge" };
        /// <summary>
        /// Yields editors in display order. Type and Basic share one group, and Usage and Usage
        /// Details share another.
        /// </summary>
        protected override IEnumerable<object> CreateEditableComponents()
        {
            yield return new SimpleEditableView("Name", new TextEditField(Model, "Name"));
            yield return new GroupEditView(this)
            {
                ItemFields =
                    new object[]
                    {
                        new SimpleEditableView("Type", new ChoiceEditField(Model, "Type") { Choices = MonsterPowerView.TypeChoices }),
                        new CheckBoxView("Basic", Model, "IsBasic")
                    }
            };
            yield return new SimpleEditableView("Action", new ChoiceEditField(Model, "Action") { Choices = ActionChoices });

            yield return new SimpleEditableView("Trigger", new TextEditField(Model, "Trigger"));
            yield return new GroupEditView(this)
            {
                ItemFields =
                    new object[]
                    {
                        new SimpleEditableView("Usage", new ChoiceEditField(Model, "Usage") { Choices = UsageChoices }),
                        new SimpleEditableView("Usage Details", new TextEditField(Model, "UsageDetails"))
                    },
                ItemsPanel = new ItemsPanelTemplate(TemplateHelpers.Uniform(null, 1))
            };
            // Keyword editors start on the first choice and also accept custom text.
            yield return new ListViewModel("Keywords", Model.Keywords.GetViewModel<ObjectReferenceView<PowerKeyword, Keyword>>(this, delegate(ObjectReferenceView<PowerKeyword, Keyword> view)
            {
                view.DefaultToFirst = true;
                view.AllowCustom = true;
            })) { ItemContainerStyleSelector = new ByKeyStyleSelector("EditListItemStyle"), InfoObject = typeof(PowerKeyword) };
            yield return new SimpleEditableView("Requirements", new TextEditField(Model, "Requirements") { TextWrapping = System.Windows.TextWrapping.Wrap });
            // These attack editors are separate from the summary Attacks list and use the
            // "BorderedEdit" view.
            yield return new ListViewModel("Attacks", Model.Attacks.GetViewModel<MonsterAttackView>(this, delegate(MonsterAttackView view)
            {
                view.ViewID = "BorderedEdit";
            })) { ItemContainerStyleSelector = new ByKeyStyleSelector("EditListItemStyle") };
        }

        /// <summary>
        /// Matches a single digit 2–6 at the very start of the details, followed by a word boundary
        /// or the end. Because of the ^ anchor, there is at most one match.
        /// </summary>
        private static Regex usageExpression = new Regex(@"^(?<number>2|3|4|5|6)(?:\b|$)", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
        protected override Inline CreatePostSeparatorInline()
        {
            Inline usageInline = StringHelpers.ToBold(StringHelpers.ToTitleCase(Model.Usage));
            // The usage is shown in bold, followed by the details. The gap between them is empty
            // when the details start with punctuation, as in "(5)". Otherwise it is one space, as
            // in "Recharge 5".
            return FormattingHelpers.JoinEntries(delegate () { return new Run(!string.IsNullOrEmpty(Model.UsageDetails) && char.IsPunctuation(Model.UsageDetails[0]) ? string.Empty : " "); }, usageInline, DecorateUsageDetails(Model.Usage, Model.UsageDetails));
        }
        /// <summary>
        /// Property paths whose changes affect the inline built above.
        /// </summary>
        protected override IEnumerable<string> PostSeparatorProperties { get { yield return "Model.Usage"; yield return "Model.UsageDetails"; } }
        private static Inline DecorateUsageDetails(string usage, string usageDetails)
        {
            if (string.IsNullOrEmpty(usageDetails)) { return null; }
            // Details are lowercased before matching and before display.
            usageDetails = usageDetails.ToLowerInvariant();
            if (usage.EqualsInvariant("recharge"))
            {
                try
                {
                    // For recharge powers, each matched digit is turned into the numbers that
                    // NumberHelpers.To gives from it up to 6. These are joined with spaces and
                    // drawn in the attack font.
                    IEnumerable<Group> numberGroups = usageExpression.Matches(usageDetails).Cast<Match>().Select(m => m.Groups["number"]);
                    // Gap runs span from the end of the previous match, or 0, to the start of the
                    // next, or the string length. For "5 or higher", the match covers 0–1, so the
                    // gaps are "" and " or higher".
                    IEnumerable<Inline> entries = numberGroups.FillBlanks(g => new Span(new Run((string.Join(" ", NumberHelpers.To(NumberHelpers.TryParseInt32Invariant(g.Value), 6).Select(i => i.ToString()).ToArray())))) { FontFamily = DnDIcon.DnDAttackFontFamily }, (Group g1, Group g2) => new Run(usageDetails.Substring((g1 != null ? g1.Index + g1.Length : 0), ((g2 != null ? g2.Index : usageDetails.Length) - (g1 != null ? g1.Index + g1.Length : 0)))));
                    Span blockInlines = new Span();
                    blockInlines.Inlines.AddRange(entries);
                    return blockInlines;
                }
                catch { }
            }
            return usageDetails.ToRun();
        }

        /// <summary>
        /// New powers start as an at-will standard action with a fresh GUID TemplateID and one
        /// empty attack.
        /// </summary>
        protected override MonsterPower CreateNewModel()
        {
            MonsterPower model = base.CreateNewModel();
            model.Name = "New Power";
            model.Usage = "At-Will";
            model.Action = "Standard";
            model.TemplateID = Guid.NewGuid().ToString();
            model.Attacks.Add(new MonsterAttack());
            return model;
        }

        protected override string BodyStyleName { get { return "LightGreenReverseIndentedBlockStyle"; } }
        protected override string BodyParagraphStyleName { get { return "ReverseIndentedParagraphStyle"; } }
        protected override IEnumerable<Block> CreateSummaryBody(SummaryOptions options)
        {
            // The Action line appears only under "Other Powers", because the other headers already
            // reflect the action.
            if (GroupHeader == "Other Powers")
            {
                yield return CreateSimpleEntry(this, "Action", "Model.Action");
            }
            yield return CreateSimpleEntry(this, "Requirements", "Model.Requirements");
            yield return CreateSimpleEntry(this, "Trigger", "Model.Trigger");
            yield return Attacks.GetSummaryBlock(options);
        }

        /// <summary>
        /// Builds a paragraph such as "Requirements: Value." The value is capitalized, the
        /// paragraph is bound visible through the same path, and MarkUpFinalInlines supplies the
        /// period.
        /// </summary>
        public static Block CreateSimpleEntry(IWrapperViewModel owner, string label, string path)
        {
            return new Paragraph(StringHelpers.ToConcatenatedSpan(owner, null, new[] { path },
                new Func<Inline>(() => new Run(string.Format("{0}: ", label)) { FontStyle = FontStyles.Italic }),
                new Func<Inline>(() => StringHelpers.ToRun(owner, path, s => ((string)s).Capitalize())),
                new Action<List<Inline>>(MarkUpFinalInlines)
            )).BindIsVisible(owner, path);
        }
        public static void MarkUpFinalInlines(List<Inline> inlines)
        {
            if (inlines.Count != 0)
            {
                // Reads the plain text of the last inline, however it is nested.
                string lastText = new TextRange(inlines[inlines.Count - 1].ContentStart, inlines[inlines.Count - 1].ContentEnd).Text;
                if (lastText.Length > 0 && lastText[lastText.Length - 1] != '.')
                { // Block entries get a closing period unless they already end with one
                    inlines.Add(new Run("."));
                }
            }
        }

        bool IDragViewModel.Insert(ListViewModel targetList, int index)
        {
            // Only lists owned by a monster view are grouped by action, so only there does the
            // target list's name become the new group header and rewrite the action, of the
            // inserted copy alone: the dragged power may belong to another monster.
            var copy = (MonsterPowerView)this.Clone();
            // A MonsterView owner can be found from the target list.
            if (targetList.GetOwner<MonsterView>() != null)
            {
                copy.ForceGroupHeader(targetList.Name);
            }
            IList list = targetList.ListView.SourceCollection as IList;
            int listIndex = index;
            // The drop index counts items in the displayed list, which may differ from the source
            // order. The copy goes right after the source position of the item shown before it.
            // For example, dropping at view index 2 when that item sits at source index 5 inserts
            // at 6.
            if (listIndex != 0)
            {
                listIndex = list.IndexOf(targetList.ElementAt(index - 1)) + 1;
            }
            if (list.Contains(this))
            { /* remove it since we are re-adding (overwrites order/index) */
                list.Remove(this);
            }
            // Clamped because removing the original above can leave fewer items than listIndex.
            list.Insert(Math.Min(listIndex, list.Count), copy);
            return true;
        }
        /// <summary>
        /// Powers can be dropped into any list except the one named "Traits".
        /// </summary>
        bool IDragViewModel.CanInsert(ListViewModel targetList) { return targetList.Name != "Traits"; }
    }
}
