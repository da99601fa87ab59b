/*
 * A view model that wraps a MonsterAttack for editing and for building a flow-document summary of
 * it. MainLabel and HasAttackBonuses are computed properties. Each is recalculated by its Update
 * method after being invalidated. The static constructor registers a weak listener on the model's
 * Name and makes HasAttackBonuses depend on the model. AttachToModel adds a weak listener on the
 * AttackBonuses collection. HasAttackBonuses in turn lists MainLabel and EditableView as
 * dependents, so the label and the editor layout follow changes to the bonus list.
 * CreateEditableComponents and CreateSummary lazily yield editor parts and summary blocks, and the
 * summary reads the owning MonsterPowerView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using AlviVik.XAMLUtilities;
using AdventureTools.Monsters;
using AdventureTools.Core.ViewModel;

namespace AdventureTools.Monsters.ViewModel {
    public class MonsterAttackView : EditableViewModel<MonsterAttack>, ICreateSummary {
        #region public string MainLabel { get; set; }	
        /// <summary>
        /// Holds the last value produced by UpdateMainLabel, which [CallUpdateMethod] ties to this
        /// property. Reads go through MainLabelProperty, not straight to the field.
        /// </summary>
        private string _MainLabel;
        public const string MainLabel_PROP = "MainLabel";
        public static PropertyUpdatePropertyData MainLabelProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttackView), MainLabel_PROP);

        [CallUpdateMethod]
        public string MainLabel {
            get { return MainLabelProperty.GetPropertyValue(this, ref _MainLabel); }
            set { MainLabelProperty.UpdatePropertyValue(this, ref _MainLabel, value); }
        }
        #endregion
        #region public bool HasAttackBonuses { get; set; }	
        private bool _HasAttackBonuses;
        public const string HasAttackBonuses_PROP = "HasAttackBonuses";
        public static PropertyUpdatePropertyData HasAttackBonusesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterAttackView), HasAttackBonuses_PROP);

        [DependentProperty(MainLabel_PROP)]
        [DependentProperty("EditableView")]
        [CallUpdateMethod()]
        public bool HasAttackBonuses {
            get { return HasAttackBonusesProperty.GetPropertyValue(this, ref _HasAttackBonuses); }
            set { HasAttackBonusesProperty.UpdatePropertyValue(this, ref _HasAttackBonuses, value); }
        }

        /// <summary>
        /// Reads the live count, so the value is true only while at least one bonus exists. For
        /// example, zero bonuses gives false, which selects the single Effect editor in
        /// CreateEditableComponents.
        /// </summary>
        protected void UpdateHasAttackBonuses() {
            this.HasAttackBonuses = this.Model.AttackBonuses.Count > 0;
        }
        #endregion

        /// <summary>
        /// Runs once per type. It registers a weak Name listener (handled by Model_NameChanged) and
        /// marks HasAttackBonuses as dependent on the model.
        /// </summary>
        static MonsterAttackView() {
            ModelProperty.AddPropertyStores(typeof(MonsterAttackView), new PropertyStorageAttribute[] {
                new ListenForPropertyChangedAttribute("Name") { Weak = true },
                new DependentPropertyAttribute(HasAttackBonuses_PROP)
            });
        }

        public MonsterAttackView() {

        }
        public MonsterAttackView(MonsterAttack model) :base(model) {
        
        }
        protected override MonsterAttack CreateNewModel() {
            return base.CreateNewModel();
        }
        #region OverridenMethods
        /// <summary>
        /// The base class attaches first, then a weak collection-changed listener is added. Adding
        /// or removing a bonus only invalidates HasAttackBonuses, and the value is recalculated on
        /// the next read.
        /// </summary>
        protected override void AttachToModel() {
            base.AttachToModel();

            WeakEventHelpers.AddCollectionChangedListener(this.Model.AttackBonuses,
                new EventKey(true, this, this.Model.AttackBonuses),
                (sender, key, e) => {
                    HasAttackBonusesProperty.InvalidateProperty(this);
                }
            );
        }
        /// <summary>
        /// The EventKey is rebuilt from the same parts as in AttachToModel. Removal needs an equal
        /// key to find the listener.
        /// </summary>
        protected override void DetachFromModel(MonsterAttack oldValue) {

            base.DetachFromModel(oldValue);

            WeakEventHelpers.RemoveCollectionChangedListener(this.Model.AttackBonuses,
                new EventKey(true, this, this.Model.AttackBonuses)
            );
        }
        #endregion
        #region PropertyEventHandlers
        /// <summary>
        /// Only invalidates MainLabel, so UpdateMainLabel recalculates it on the next read rather
        /// than immediately.
        /// </summary>
        protected void Model_NameChanged() {
            MainLabelProperty.InvalidateProperty(this);
        }
        #endregion
        #region PropertyUpdateMethods
        /// <summary>
        /// The model's name wins when it is set. Otherwise the label reflects whether bonuses
        /// exist. For example, a null Name with two bonuses gives "Attack", and with none gives
        /// "Effect".
        /// </summary>
        protected void UpdateMainLabel() {
            if (this.Model.Name != null) {
                this.MainLabel = this.Model.Name;
            }
            else if (this.Model.AttackBonuses.Count > 0) {
                this.MainLabel = "Attack";
            }
            else {
                this.MainLabel = "Effect";
            }
            // The summary embeds MainLabel, so listeners on SummaryComponents are told to rebuild
            // after any label change.
            OnPropertyChanged("SummaryComponents");
        }
        #endregion
        /// <summary>
        /// Parts are yielded in display order: Range, Targets, the bonus list, Description, then
        /// the outcome editor or editors. The method reads HasAttackBonuses at enumeration time.
        /// </summary>
        protected override IEnumerable<object> CreateEditableComponents() {
            yield return new SimpleEditableView("Range", new TextEditField(this.Model, "Range"));
            yield return new SimpleEditableView("Targets", new TextEditField(this.Model, "Targets"));
            yield return new ListViewModel("Attack Bonuses",this.Model.AttackBonuses.GetViewModel(this,
                    (AttackBonusView<MonsterPowerAttackNumber> view) => {
                        view.ViewID = "BorderedEdit";
                    })) {
                    ItemContainerStyleSelector = new ByKeyStyleSelector("EditListItemStyle")
            };
            yield return new SimpleEditableView("Description", new TextEditField(this.Model, "Description") { TextWrapping=TextWrapping.Wrap });
            // The Effect editor is built before the branch because both layouts include it.
            var view = new EditView(new MonsterAttackEntryView(this.Model.Effect) { ViewID="GoldRoundedBoxBorder", Name="Effect" }) { Name = "Effect" };

            // With no bonuses there is no roll, so only the Effect editor is shown, without tabs.
            if (!this.HasAttackBonuses) {
                yield return view;
            }
            else {
                var hitView = new EditView(new MonsterAttackEntryView(this.Model.Hit) { ViewID="GoldRoundedBoxBorder", Name="Hit" }) {
                    Name="Hit"
                };
                // The tabs run Hit, Miss, Effect, and Hit is selected first. The hitView reference
                // is reused so that CurrentState is one of the States.
                yield return new TabbedStateView() { 
                    States = {
                        hitView,
                        (   new EditView(new MonsterAttackEntryView(this.Model.Miss) { ViewID="GoldRoundedBoxBorder", Name="Miss" }) {
                            Name="Miss"
                        }),
                        view
                    },
                    CurrentState = hitView
                };
            }
        }
        #region HierarchicalComponent Methods
        /// <summary>
        /// With bonuses, the result is a paragraph holding the italic label and the attack line,
        /// followed by the Hit, Miss and Effect blocks. Without bonuses, the label and attack line
        /// go into the single Effect block as its MainLabel and Prelude.
        /// </summary>
        public IEnumerable<Block> CreateSummary(SummaryOptions options) {
            var mainLabel = CreateMainLabelInline(options);
            mainLabel.FontStyle = FontStyles.Italic;
            if (this.Model.AttackBonuses.Count > 0) {
                var paragraph = new Paragraph();
                paragraph.Inlines.Add(mainLabel);
                paragraph.Inlines.Add(CreateAttackSummaryInline(options, false));
                yield return paragraph;
                yield return new MonsterAttackEntryView(this.Model.Hit) { Owner = this }.GetSummaryBlock(options);
                yield return new MonsterAttackEntryView(this.Model.Miss) { Owner = this }.GetSummaryBlock(options);
                yield return new MonsterAttackEntryView(this.Model.Effect) { Owner = this }.GetSummaryBlock(options);
            }
            else {
                yield return new MonsterAttackEntryView(this.Model.Effect) {
                    Owner = this,
                    MainLabel = mainLabel,
                    Prelude = () => CreateAttackSummaryInline(options, this.Model.Effect.Damage.Expression != null || this.Model.Effect.Description != null)
                }.GetSummaryBlock(options);
            }
        }
        /// <summary>
        /// Needs an owning MonsterPowerView, because owner is dereferenced without a check.
        /// </summary>
        private Inline CreateMainLabelInline(SummaryOptions options) {
            var owner = this.GetOwner<MonsterPowerView>();
            // Triggered actions build the label from three parts. First comes MainLabel. Next
            // comes the power's Action, shown only for the power's first attack: bare when the int
            // argument is 0, otherwise in parentheses. Last comes ": " when the int argument is
            // above 0.
            if (owner.GroupHeader == "Triggered Actions") {
                return this.ToConcatenatedSpan(
                        () => null,
                        new string[0],
                        new ConcatenatedSpanParameter[] {
                            new Func<Inline>(() => MainLabel.ToRun()),
                            new Func<int, Inline>((int before) => {
                        
                                if (owner.Model.Action != null && owner.Model.Attacks.First() == this.Model) {
                                    var label = before == 0 ? "{0}": " ({0})";
                                    return new Run(string.Format(label, owner.Model.Action.ToTitleCase()));
                                }
                                return null;
                            }),
                            new Func<int, Inline>((int before) => {
                                if (before > 0)
                                    return new Run(": ");
                                return null;
                            })
                        }
                    );
            }
            // All other groups get "label: ", built from MainLabel.
            return this.ToRun("{0}: ", "MainLabel");
        }
        /// <summary>
        /// Joins up to four parts with "; ". The string array names the model paths the span is
        /// built from.
        /// </summary>
        private Inline CreateAttackSummaryInline(SummaryOptions options, bool semiColon) {
            return this.ToConcatenatedSpan(
                () => new Run("; "), 
                new string[] { "Model.AttackBonuses.Count","Model.Range","Model.Targets","Model.Description" },
                new ConcatenatedSpanParameter[] {
                    new Func<Inline>(() => {
                        // Builds a format from whichever values exist. For example, Range "melee
                        // 1" and Targets "one creature" give "{0} ({1})", which becomes "Melee 1
                        // (one creature)". Range alone gives "{0} ", and Trim drops its trailing
                        // space.
                        string finalString = "";
                        if (this.Model.Range != null) {
                            finalString = "{0} ";
                        }
                        if (this.Model.Targets != null) {
                            finalString += "({1})";
                        }
                        // Neither value is set, so this part is left out entirely.
                        if (finalString == string.Empty)
                            return null;
                        return new Run(string.Format(finalString.Trim(), this.Model.Range, this.Model.Targets).Capitalize());
                    }),
                    new Func<Inline>(() => {
                        if (this.Model.AttackBonuses.Count > 0) 
                            return this.Model.AttackBonuses.ToSpan((bonuses) => {
                                return bonuses.Select((b) => {
                                    // Each bonus shows its CalculatedValue in
                                    // NumberFormat.BonusFormat, then "vs." and the referenced
                                    // defense's name.
                                    return b.ToRun("{0:"+NumberFormat.BonusFormat+"} vs. {1}", "CalculatedValue", "Defense.ReferencedObject.DefenseName");
                                }).ToArray();
                            });
                        return null;
                    }),
                    new Func<int, Inline>((int before) => {
                        // The int argument is passed to CapitalizeIfFirst along with Description.
                        return this.Model.Description.CapitalizeIfFirst(before).ToRun();
                    }),
                    new Func<Inline>(() => {
                        // Unlike null, an empty Run still counts as a part. When semiColon is
                        // true, this adds one more part after the description.
                        if (semiColon) {
                            return new Run("");
                        }
                        return null;
                    })
                }
            );
        }
        #endregion
    }
}
