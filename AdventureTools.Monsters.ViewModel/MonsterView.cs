/*
 * Wraps a Monster model for listing, sorting, display and editing. Changes to the model raise
 * notifications for the derived display properties. Summary building happens in two parts: a
 * header made of the identity view, then a body made of detail views, one filtered list per entry
 * in usages, and a tactics view. Every filtered list reads the same transformed list of power and
 * trait views, so the filter decides which group an item appears in. The Create*Inline methods
 * return inlines bound to model paths, so they update as the model changes.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AdventureTools.Core;
using AdventureTools.Core.Properties;
using AdventureTools.Core.ViewModel;
using AlviVik.XAMLUtilities;

#endregion

namespace AdventureTools.Monsters.ViewModel
{
    public class MonsterView : RootEditableViewModel<Monster>, IComparable, ICreateExpandedSummary, IMonsterView
    {
        /// <summary>
        /// Sets MonsterEditSelectionState as the content selection state type before any instance
        /// is created.
        /// </summary>
        static MonsterView()
        {
            ContentSelectionStateType = typeof(MonsterEditSelectionState);
        }

        public MonsterView(Monster model)
            : base(model)
        {
        }

        public MonsterView()
            : this(null)
        {
        }

        public static GridView CreateMonsterListGrid()
        {
            // RoleName and GroupRole are properties of this class, and Model_Changed raises their
            // change notifications so these grid cells refresh.
            return new GridView { Columns = { GridHelpers.BasicColumn("Name", "ModelName"), GridHelpers.BasicColumn("Level", "ModelLevel"), GridHelpers.BasicColumn("Role", "RoleName"), GridHelpers.BasicColumn("Secondary Role", "GroupRole")
                                       } };
        }

        /// <summary>
        /// Raises notifications for all three derived properties whichever model property changed,
        /// because they are computed from the model and have no change events of their own.
        /// </summary>
        protected override void Model_Changed(PropertyChangedEventArgs e)
        {
            base.Model_Changed(e);
            OnPropertyChanged("ModelLevel");
            OnPropertyChanged("GroupRole");
            OnPropertyChanged("RoleName");
        }

        public string RoleName => GeneralHelpers.GetName(Model.Role);

        public string GroupRole
        {
            get
            {
                // An unresolved group role reference produces placeholder text instead of a name.
                if (Model.GroupRole.ReferencedObject != null)
                {
                    return Model.GroupRole.ReferencedObject.Name;
                }
                return "No role!?!?!";
            }
        }

        /// <summary>
        /// Sorts by model name using the current culture. A null argument, a non-MonsterView or a
        /// view without a model returns -1, so this instance sorts before it.
        /// </summary>
        public int CompareTo(object obj)
        {
            MonsterView other = obj as MonsterView;
            if (other?.Model != null)
            {
                return StringComparer.CurrentCulture.Compare(Model.Name, other.Model.Name);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Sets the order of the power sections in the body summary. Each string also serves as a
        /// list's header text and its filter key. "Traits" and "Other Powers" get special handling
        /// in CreatePowersView and CreateFilteredPowerView.
        /// </summary>
        private static readonly string[] usages = new[] { "Traits", "Standard Actions", "Move Actions", "Minor Actions", "Free Actions", "Triggered Actions", "Other Powers" };

        /// <summary>
        /// Header shown above each power list, rendering only the group name as a styled paragraph.
        /// </summary>
        private class MonsterPowerGroupHeader : ViewModelBase, ICreateSummary
        {
            public string Name { get; private set; }

            public MonsterPowerGroupHeader(string name)
            {
                this.Name = name;
            }

            public IEnumerable<Block> CreateSummary(SummaryOptions options)
            {
                yield return new Paragraph(StringHelpers.ToRun(this, "Name")).SetStyleReference("PaleDarkGreenBlockStyle");
            }
        }

        /// <summary>
        /// Builds one power list. useHoldingPenCommand enables drop, add/remove, reset and the
        /// per-item commands; without it the list can only be dragged from. The action string
        /// decides what the add command creates.
        /// </summary>
        private SummaryListViewModel CreatePowersView(IObservableList allPowers, bool useHoldingPenCommand, string action)
        {
            var powers = new SummaryListViewModel(action, allPowers)
                             {
                                 Owner = this,
                                 HostState = false,
                                 AllowDrag = true,
                                 AllowDrop = useHoldingPenCommand,
                                 AllowAddAndRemove = useHoldingPenCommand,
                                 AllowReset = useHoldingPenCommand,
                                 ItemContainerStyleSelector = new ByKeyStyleSelector("EditableComponentSummaryListItemStyle"),
                                 SummaryHeader = new MonsterPowerGroupHeader(action),
                             };

            if (action == "Traits")
            {
                powers.AddCommandView.Parameter = new MonsterTraitView();
            }
            else if (action == "Other Powers")
            {
                // Other Powers has no add template, because a new item could not be given a header
                // that this list's filter accepts.
                powers.AllowAdd = false;
            }
            else
            {
                // The template power gets its group header forced to this action, so a power added
                // through this list passes this list's filter and appears here.
                var monsterPower = new MonsterPowerView();
                monsterPower.Model = ListHelpers.CreateNewObject(monsterPower, null) as MonsterPower;
                monsterPower.ForceGroupHeader(action);
                powers.AddCommandView.Parameter = monsterPower;
            }

            if (useHoldingPenCommand)
            {
                // The holding-pen copy command is added only when an ApplicationViewModel owner is
                // found; the delete command is added regardless.
                var ApplicationView = this.GetOwner<ApplicationViewModel>();
                if (ApplicationView != null)
                {
                    powers.ItemCommands.Add(new CommandView(ApplicationView.HoldingPen.CopyToHoldingPen) { Name = string.Empty, UseDefaultParameter = true });
                }

                powers.ItemCommands.Add(new CommandView(powers.DeleteCommand));
            }

            ((DeleteCommand)powers.DeleteCommand).Prompt = true;
            return powers;
        }

        public IEnumerable<object> HeaderSummaryComponents
        {
            // The header consists of the identity view alone.
            get { yield return this.GetIdentityView(); }
        }

        protected override ICreateSummary CreateIdentityView()
        {
            return new BasicMonsterDetailView(this.Model) { Owner = this };
        }

        public IEnumerable<object> GetBodySummaryComponents(bool useHoldingPenCommand)
        {
            yield return new SummaryMonsterDetailView { Owner = this, HostState = false };
            yield return new StatsMonsterDetailView { Owner = this, HostState = false };

            // Wraps each body power in a view chosen by runtime type: MonsterPower items get
            // MonsterPowerView, and any other item is cast with as to MonsterTrait for a
            // MonsterTraitView.
            var combinedPowers = Model.BodyPowers.GetViewModel<IMonsterComponentView>(this, (o, old) => o is MonsterPower ? (IMonsterComponentView)new MonsterPowerView((MonsterPower)o) : new MonsterTraitView(o as MonsterTrait));
            // One list per usage, in usages order, all over the same combinedPowers instance.
            foreach (string usage in usages)
            {
                yield return this.CreateFilteredPowerView(combinedPowers, useHoldingPenCommand, usage);
            }

            yield return new SinglePropertyMonsterDetailView(this.Model, "Tactics") { Owner = this };
        }

        private SummaryListViewModel CreateFilteredPowerView(TransformedList<IMonsterComponentView> powers, bool useHoldingPenCommand, string action)
        {
            var powersView = this.CreatePowersView(powers, useHoldingPenCommand, action);
            // The Traits list accepts trait views. Every other list accepts power views whose
            // GroupHeader equals the action, ignoring case; for example, "minor actions" lands in
            // "Minor Actions". A power whose header matches no usage appears in no list.
            powersView.ListView = new ObservableListView(powers) { Filter = obj => action == "Traits" ? obj is MonsterTraitView : obj is MonsterPowerView monsterPowerView && string.Equals(monsterPowerView.GroupHeader, action, StringComparison.InvariantCultureIgnoreCase) };
            return powersView;
        }

        /// <summary>
        /// The editing layout is the header followed by the body with holding-pen commands enabled.
        /// </summary>
        protected override IEnumerable<object> CreateEditableComponents()
        {
            foreach (object component in HeaderSummaryComponents.Concat(this.GetBodySummaryComponents(true)))
            {
                yield return component;
            }
        }

        /// <summary>
        /// New monsters start with the body marked as loaded, level 1, the Standard group role, one
        /// saving throw and a placeholder name.
        /// </summary>
        protected override Monster CreateNewModel()
        {
            var model = base.CreateNewModel();
            model.IsBodyLoaded = true;

            model.Size.ReferencedID = "3";
            model.Level = 1;
            model.GroupRole.ReferencedID = AdventureTools.Core.GroupRole.Standard;
            model.SavingThrows.Add(new MonsterSavingThrow());
            model.Name = "New Monster";

            return model;
        }

        public IEnumerable<Block> CreateSummary(SummaryOptions options)
        {
            // Header components that implement ICreateSummary each contribute one block.
            if (options.IncludeHeader)
            {
                var hostSections = this.HeaderSummaryComponents.OfType<ICreateSummary>().Select(c => c.GetSummaryBlock(options));
                foreach (Section sect in hostSections)
                {
                    yield return sect;
                }
            }
            if (options is {IncludeBody: true })
            {
                // The body is built without holding-pen commands. When drag hints are requested,
                // list view models become live UI through the summary template selector; all other
                // components are rendered as static summary blocks.
                var hostBlocks = this.GetBodySummaryComponents(false).OfType<ICreateSummary>().Select<ICreateSummary, Block>(c =>
                {
                    if (options is {ShowDragHints: true } && c is ListViewModel)
                    {
                        var presenter = new ContentPresenter() { Content = c };
                        presenter.SetResourceReference(ContentPresenter.ContentTemplateSelectorProperty, "EditableComponentSummaryTemplateSelector");
                        return new BlockUIContainer(presenter);
                    }
                    return c.GetSummaryBlock(options);
                });
                foreach (Block block in hostBlocks)
                {
                    // Every body block gets the body font size that the settings derive from the
                    // options.
                    block.FontSize = Settings.Default.GetBodyFontSize(options);
                    yield return block;
                }
            }
        }

        public Inline CreateXPInline()
        {
            // Binds to the calculated experience value and formats it with comma grouping after
            // "XP ".
            return StringHelpers.ToRun(this, "Model.Experience.CalculatedValue", o => $"XP {StringHelpers.ToStringSafe(o as double?, NumberFormat.CommasFormat)}");
        }

        public Inline CreateKeywordInline(SummaryOptions options)
        {
            var isEditing = this.IsEditing;
            BindableRun nameKeywordRun = new BindableRun();
            nameKeywordRun.SetMultibinding(
                strs =>
                {
                    // Joins the non-null size, origin and type names with spaces, lowercases the
                    // result, then capitalises only the first character. For example, "Large",
                    // "Natural", "Beast" becomes "Large natural beast". With no names the array is
                    // empty and an empty string is returned.
                    char[] c = string.Join(" ", strs.OfType<string>().NonNull().ToArray()).ToLower().ToCharArray();
                    if (c.Length > 0)
                    {
                        c[0] = char.ToUpper(c[0]);
                    }

                    return new string(c);
                },
                new Pair<object, string>(this.Model, "CombinedSize.ReferencedObject.Name"),
                new Pair<object, string>(this.Model, "CombinedOrigin.ReferencedObject.Name"),
                new Pair<object, string>(this.Model, "Type.ReferencedObject.Name"));

            // Places a single space between the size/origin/type run and the keyword span.
            return FormattingHelpers.JoinEntries(() => StringHelpers.ToRun(" "), nameKeywordRun, StringHelpers.ToSpan(this.Model.CombinedKeywords, (ObservableList<Pair<Color, ObjectReference<MonsterKeyword, Keyword>>> keywords) =>
                {
                    List<Inline> result = new List<Inline>();
                    // The parenthesised list appears only when keywords exist. Unset binding
                    // values are dropped, duplicates are removed before lowercasing, and names are
                    // joined with ", ". For example, "Fire" and "Undead" give "(fire, undead)".
                    if (keywords.Count() > 0)
                    {
                        result.Add(StringHelpers.ToRun("("));
                        var keywordNames = new BindableRun();
                        keywordNames.SetMultibinding(strs => string.Join(", ", ListHelpers.Except(strs, new object[] { DependencyProperty.UnsetValue }).Cast<string>().Distinct().ToArray()).ToLower(), keywords.Select(p => new Pair<object, string>(p.Second, "ReferencedObject.Name")).ToArray());
                        result.Add(keywordNames);
                        result.Add(StringHelpers.ToRun(")"));
                    }
                    return result;
                }));
        }

        public Inline CreateLevelInline()
        {
            var levelRoleSpan = new BindableRun();
            levelRoleSpan.SetMultibinding(o =>
            {
                // Values arrive in binding order: level, leader flag, group role name, role name.
                // A "Standard" group role and "No Role" become empty strings. For example, level
                // 3, not a leader, "Standard" and "Brute" pass "Level 3", "", "Brute" and the
                // parenthesised empty leader text to Join.
                int level = (int)o[0];
                string leader = ((bool)o[1]) ? "Leader" : string.Empty;
                string groupRole = StringHelpers.ToStringSafe(o[2]) == "Standard" ? string.Empty : StringHelpers.ToStringSafe(o[2]);
                string roleName = o[3] as string;
                roleName = roleName != "No Role" ? roleName : string.Empty;
                return StringHelpers.Join(" ", string.Format("Level {0}", level), groupRole, roleName, StringHelpers.Parenthesize(leader));
            },
                new Pair<object, string>(this, "Model.Level"),
                new Pair<object, string>(this, "Model.CombinedIsLeader"),
                new Pair<object, string>(this, "Model.GroupRoleName"),
                new Pair<object, string>(this, "Model.Role.ReferencedObject.Name"));

            return levelRoleSpan;
        }

        public Inline CreateNameInline()
        {
            return StringHelpers.ToRun(this, "Model.Name");
        }

        public override Section InitializeHost(Section host, SummaryOptions options)
        {
            // Sets the section's line height before base initialisation runs.
            host.LineHeight = FormattingHelpers.MinDpiWidth;
            return base.InitializeHost(host, options);
        }
    }
}
