/*
 * Builds the monster's hit points, defenses, speeds, senses and resistances in two forms: a list
 * of editors and a flow-document summary table. CreateEditableComponents groups editor view models
 * over the Monster model into titled ListViewModels. CreateSummary stacks the stat lines in a
 * Section for the left table cell and puts initiative, the SK17 skill value and senses in a
 * right-aligned cell. Most summary text is bound to property paths on Model rather than copied,
 * and several paragraphs have their visibility bound to counts or calculated values.
 * InitializeHost styles the outer section that holds the summary.
 */
using AdventureTools.Core;
using AdventureTools.Core.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters.ViewModel
{
    public class SummaryMonsterDetailView : MonsterDetailView, ICreateSummary, IViewModel, IOwnedObject, INotifyPropertyChanged, IViewID, IInitializeTextHost
    {
        /// <summary>
        /// Passes a null model to the base. Every builder below dereferences Model directly, so a
        /// Monster must be set before editors or summaries are created.
        /// </summary>
        public SummaryMonsterDetailView()
          : this( null )
        {
        }

        public SummaryMonsterDetailView( Monster model )
          : base( model )
        {
            // Both constructors end here, so every instance gets the same display Name and ViewID
            // whatever model it wraps.
            Name = "HP & Defenses";
            ViewID = "Stats";
        }

        /// <summary>
        /// Yields the land speed first, then each entry of Speeds that has a referenced object
        /// whose lower-cased name is not "fly". Entries with a null ReferencedObject are skipped
        /// rather than throwing on Name.
        /// </summary>
        private IEnumerable<CreatureSpeed> GetOrderedSpeeds()
        {
            yield return base.Model.LandSpeed;

            // ToArray takes a snapshot, so the yield loop walks a fixed copy rather than the live
            // Speeds list.
            foreach ( CreatureSpeed cs in base.Model.Speeds.ToArray() )
            {
                if ( !ReferenceEquals( cs.ReferencedObject, null ) 
                    && cs.ReferencedObject.Name.ToLower() != "fly" )
                {
                    yield return cs;
                }
            }
        }

        /// <summary>
        /// Joins only the non-null strings, so BuildString(", ", "a", null, "b") gives "a, b" with
        /// no empty slot.
        /// </summary>
        private string BuildString(string separator, params string[] strs)
        {
            return string.Join( separator, ListHelpers.NonNull( strs ).ToArray() );
        }

        /// <summary>
        /// The editors are yielded in a fixed order that sets their order in the "Details" list:
        /// initiative, the SK17 skill, hit points, regeneration, the four defenses, four attack
        /// bonuses, then action points.
        /// </summary>
        private IEnumerable<IViewModel> CreateEditFields()
        {
            yield return new SimpleAdjustableNumberView( Model.Initiative as SimpleAdjustableNumber ) { InfoObject = EditableViewModel.UseThisPlaceholder };
            yield return new SkillNumberView( Model.Skills[ "SK17" ] as SkillNumber );
            // Hit points are read-only when the group role is Minion.
            yield return new SimpleAdjustableNumberView( "Hit Points", Model.HitPoints as SimpleAdjustableNumber ) { IsEnabled = Model.GroupRole.ReferencedID != GroupRole.Minion, InfoObject = EditableViewModel.UseThisPlaceholder };
            // The regeneration editor keeps its name fixed and takes its field name from the
            // model's Regeneration entry.
            yield return new DetailedCalculatedNumberView( null, Model.Regeneration ) { CalculatedValueFieldName = Model.Regeneration.Name,
                AllowEditName = false, DetailsLabel = "Regeneration Details", InfoObject = EditableViewModel.UseThisPlaceholder };
            yield return new SimpleAdjustableNumberView( Model.Defenses[ MonsterHelpers.ToID( Monster.DefenseName.ArmorClass ) ] as SimpleAdjustableNumber ) { InfoObject = EditableViewModel.UseThisPlaceholder };
            yield return new SimpleAdjustableNumberView( Model.Defenses[ MonsterHelpers.ToID( Monster.DefenseName.Fortitude ) ] as SimpleAdjustableNumber ) { InfoObject = EditableViewModel.UseThisPlaceholder };
            yield return new SimpleAdjustableNumberView( Model.Defenses[ MonsterHelpers.ToID( Monster.DefenseName.Reflex ) ] as SimpleAdjustableNumber ) { InfoObject = EditableViewModel.UseThisPlaceholder };
            yield return new SimpleAdjustableNumberView( Model.Defenses[ MonsterHelpers.ToID( Monster.DefenseName.Will ) ] as SimpleAdjustableNumber ) { InfoObject = EditableViewModel.UseThisPlaceholder };
            yield return new CalculatedNumberView( Model.AttackBonuses[ "ADE5" ] );
            yield return new CalculatedNumberView( Model.AttackBonuses[ "ADE1" ] );
            yield return new CalculatedNumberView( Model.AttackBonuses[ "ADE2" ] );
            yield return new CalculatedNumberView( Model.AttackBonuses[ "ADE3" ] );
            // Action points are clamped at a minimum of 0 through the calculated value field.
            yield return new CalculatedNumberView( "Action Points", Model.ActionPoints ) { CalculatedValueField = { MinimumValue = 0 } };
        }

        /// <summary>
        /// Yields one ListViewModel per section in display order, and each uses the
        /// "EditListItemStyle" selector. Details and Land Speed have a fixed set of items with add,
        /// remove and reset turned off. The other lists are built by TransformedListHelpers over
        /// the model's observable collections, with this view passed as the owner.
        /// </summary>
        protected override IEnumerable<object> CreateEditableComponents()
        {
            // ListHelpers.ForEach sets Owner to this view on each generated field as the sequence
            // is enumerated.
            yield return new ListViewModel( "Details",
                ListHelpers.ForEach<IViewModel>( CreateEditFields(), field => field.Owner = this )
                ) { ItemContainerStyleSelector = new ByKeyStyleSelector( "EditListItemStyle" ), AllowAddAndRemove = false, AllowReset = false };
            // senses
            yield return new ListViewModel( "Senses",
                TransformedListHelpers.GetViewModel<SenseReferenceView>( Model.Senses, this, view => { view.DefaultToFirst = true; view.AllowCustom = true; } )
                ) { ItemContainerStyleSelector = new ByKeyStyleSelector( "EditListItemStyle" ), InfoObject = typeof( Sense ) };
            // immunities, resistances

            yield return new ListViewModel( "Immunities",
                TransformedListHelpers.GetViewModel<ObjectReferenceView<PowerKeyword, Keyword>>( Model.Immunities, this, view => { view.AllowCustom = true; view.ViewID = "BorderlessEdit"; view.DefaultToFirst = true; } )
                ) { ItemContainerStyleSelector = new ByKeyStyleSelector( "EditListItemStyle" ), InfoObject = "Immunities" };

            // Resistances and vulnerabilities share the same view type, and AmountName sets the
            // label on the amount for each list.
            yield return new ListViewModel( "Resistances",
                TransformedListHelpers.GetViewModel<CreatureSusceptibilityView<PowerKeyword>>( Model.Resistances, this, view => { view.DefaultToFirst = true; view.AllowCustom = true; view.AmountName = "Resistance"; } )
                ) { ItemContainerStyleSelector = new ByKeyStyleSelector( "EditListItemStyle" ), InfoObject = "Resistances" };

            // The "Vulnerabilities" list edits Model.Weaknesses. Its InfoObject keeps the model's
            // name "Weaknesses".
            yield return new ListViewModel( "Vulnerabilities",
                TransformedListHelpers.GetViewModel<CreatureSusceptibilityView<PowerKeyword>>( Model.Weaknesses, this, view => { view.AllowCustom = true; view.DefaultToFirst = true; view.AmountName = "Vulnerable"; } )
                ) { ItemContainerStyleSelector = new ByKeyStyleSelector( "EditListItemStyle" ), InfoObject = "Weaknesses" };
            // saving throws
            yield return new ListViewModel( "Saving Throws",
                TransformedListHelpers.GetViewModel<MonsterSavingThrowView>( Model.SavingThrows, this, v => { v.CalculatedValueField.MinimumValue = 0; v.AllowEditName = false; } )
                )
            { ItemContainerStyleSelector = new ByKeyStyleSelector( "EditListItemStyle" ), InfoObject = "SavingThrows" };
            // speeds

            yield return new ListViewModel( "Land Speed", new object[] { new CreatureSpeedView(Model.LandSpeed) {AllowEditObject = false } }
                ) { ItemContainerStyleSelector = new ByKeyStyleSelector( "EditListItemStyle" ), AllowAddAndRemove = false, AllowReset = false };
            // Land speed is edited on its own above, so only Model.Speeds is listed here. Its
            // items can be custom and default to the first choice.
            yield return new ListViewModel( "Other Speeds", 
                TransformedListHelpers.GetViewModel<CreatureSpeedView>(Model.Speeds, this, view => { view.ViewID = "BorderedEdit"; view.AllowCustom = true; view.DefaultToFirst = true; } )
                ) { ItemContainerStyleSelector = new ByKeyStyleSelector( "EditListItemStyle" ) };
        }

        /// <summary>
        /// Yields exactly one block: a two-column table. The left cell holds the stacked stat
        /// paragraphs and the right cell holds initiative, Perception and senses, aligned right.
        /// </summary>
        public IEnumerable<Block> CreateSummary(SummaryOptions options)
        {
            var host = new Section();

            // The last paragraph joins the saving-throw and action-point inlines with "; ". The
            // listed property paths are handed to ToConcatenatedSpan alongside the two factories.
            // That paragraph's visibility is bound to the action points and the first saving
            // throw's value.
            host.SetBlockContents( new Block[]
            {
                new Paragraph( CreateHPInline( options ) ),
                CreateRegenerationLine( options ),
                new Paragraph( CreateDefensesInline( options ) ),
                CreateSpeedInline( options ),
                CreateImmuneResistVulnerableLine( options ),
                new Paragraph( this.ToConcatenatedSpan( () => new Run( "; " ), new string[] { "Model.ActionPoints.CalculatedValue", "Model.SavingThrows.Count", "Model.SavingThrows[0].CalculatedValue" },
                    new Func<Inline>( () => CreateSavingThrowsLine( options ) ), new Func<Inline>( () => CreateActionPointInline( options ) ) ) ).BindIsVisible( this, "Model.ActionPoints.CalculatedValue", "Model.SavingThrows[0].CalculatedValue" )
            } );

            // Only the second column has an explicit width, 25 star units.
            yield return new Table()
            {
                Columns = { new TableColumn(), new TableColumn() { Width=new GridLength(25,GridUnitType.Star) } },
                RowGroups =
            {
                new TableRowGroup()
                {
                    Rows =
                    {
                        new TableRow()
                        {
                            Cells =
                            {
                                new TableCell(host),
                                new TableCell()
                                {
                                    TextAlignment=TextAlignment.Right,
                                    Blocks =
                                    {
                                        new Paragraph(CreateInitiativeInline(options)),
                                        new Paragraph("Perception".Header(Model.Skills["SK17"].ToRun("CalculatedValue", cn => ( (double?)cn ).ToStringSafe( NumberFormat.BonusFormat )))),
                                        new Paragraph(CreateSensesInline(options))
                                    }
                                }
                            }
                        }
                    }
                }
            }
            };
        }

        /// <summary>
        /// Applies the "LightGreenPaddedBlockStyle" resource to the given section and returns that
        /// same instance.
        /// </summary>
        public Section InitializeHost(Section host, SummaryOptions options)
        {
            host.SetStyleReference( "LightGreenPaddedBlockStyle" );

            return host;
        }

        /// <summary>
        /// Emits a header and value only when action points are above zero. A value of null, zero
        /// or less returns null, so the line is left out. For example, 1 gives "Action Points"
        /// followed by 1.
        /// </summary>
        private Inline CreateActionPointInline(SummaryOptions options)
        {
            // For a nullable double, the lifted > comparison is false when it holds null, so null
            // never reaches ToString.
            if ( Model.ActionPoints.CalculatedValue > 0.0 && Model.ActionPoints.CalculatedValue.HasValue )
            {
                return "Action Points".Header( new Run( Model.ActionPoints.CalculatedValue.ToString() ) );
            }
            return null;
        }

        /// <summary>
        /// Writes bold "Speed ", then the land speed value and its details, then ", name value
        /// details" for each entry in CombinedSpeeds. Names are lower-cased, and details get a
        /// leading space only when not empty. Land 6 plus a fly speed of 8 renders as "Speed 6, fly
        /// 8". No entries are filtered out here.
        /// </summary>
        private Block CreateSpeedInline(SummaryOptions options)
        {
            return new Paragraph(
                FormattingHelpers.JoinEntries( new Bold( "Speed ".ToRun() ), this.ToRun( "Model.LandSpeed.Speed.CalculatedValue" ),
                    this.ToRun( "Model.LandSpeed.Details", d => { return d.ToStringSafe().IsNullOrEmpty() ? string.Empty : $" {d.ToStringSafe()}"; } ),
                    Model.CombinedSpeeds.ToSpan( o =>
                    {
                        List<Inline> runs = new List<Inline>();
                        // The entries are copied to an array before the runs are built, so the
                        // loop works on a fixed copy of the list it was given.
                        IEnumerable<CreatureSpeed> speeds = o.ToArray();
                        foreach ( CreatureSpeed cs in speeds )
                        {
                            runs.Add( ", ".ToRun() );
                            runs.Add( cs.ToRun( "ReferencedObject.Name", s => ( (string)s ).ToLower() ) );
                            runs.Add( " ".ToRun() );
                            runs.Add( cs.ToRun( "Speed.CalculatedValue" ) );
                            runs.Add( cs.ToRun( "Details", d => { return d.ToStringSafe().IsNullOrEmpty() ? string.Empty : $" {d.ToStringSafe()}"; } ) );
                        }
                        return runs;
                    } ) ) );
        }

        /// <summary>
        /// Returns null when there are no saving throws, or exactly one whose value is null or 0.
        /// Otherwise it writes bold "Saving Throws " and a ", "-joined list. Each entry is its
        /// value in NumberFormat.BonusFormat and its Details, separated by a space, and a null
        /// value drops the number.
        /// </summary>
        private Inline CreateSavingThrowsLine(SummaryOptions options)
        {
            if ( Model.SavingThrows.Count == 0 || 
                ( Model.SavingThrows.Count == 1 && Model.SavingThrows[0].CalculatedValue.GetValueOrDefault() == 0 ) )
                return null;
            return Model.SavingThrows.ToSpan( o => new List<Inline>()
                            {
                                new Bold( "Saving Throws ".ToRun() ),
                                FormattingHelpers.JoinEntries( () => ", ".ToRun(),
                                o.Select( st => st.ToConcatenatedSpan( () => new Run( " " ), new string[] { "CalculatedValue" },
                                new Func<Inline>( () => st.CalculatedValue.HasValue ? new Run( st.CalculatedValue.Value.ToString( NumberFormat.BonusFormat ) ) : null ),
                                "Details" ) ).ToArray() ) } );
        }

        /// <summary>
        /// Writes bold "Immune " and the lower-cased keyword names joined by ", ". An empty list
        /// gives no runs at all, so no header appears.
        /// </summary>
        private Inline CreateImmunitiesInline( SummaryOptions options )
        {
            return Model.CombinedImmunities.ToSpan( list =>
            {
                List<Inline> runs = new List<Inline>();
                if ( list.Count > 0 )
                {
                    runs.Add( new Bold( "Immune ".ToRun() ) );
                    runs.Add( FormattingHelpers.JoinEntries( () => ", ".ToRun(), list.Select( or => or.ToRun( "ReferencedObject.Name", s => ( (string)s ).ToLower() ) ).ToArray() ) );
                }
                return runs;
            } );
        }

        /// <summary>
        /// Holds immunities, then resistances, then vulnerabilities in one paragraph. Each later
        /// group is told which earlier lists to check before adding its "; " separator. The
        /// paragraph's visibility is bound to the Count of all three combined lists.
        /// </summary>
        private Block CreateImmuneResistVulnerableLine( SummaryOptions options )
        {
            // Resist checks only immunities. Vulnerability checks resistances first and immunities
            // as an extra earlier list.
            var paragraph = new Paragraph( new Span() { Inlines = { CreateImmunitiesInline( options ), CreateVulnerabilityInline( "Resist", Model.CombinedResistances, Model.CombinedImmunities, options ), CreateVulnerabilityInline( "Vulnerability", Model.CombinedWeaknesses, Model.CombinedResistances, options, Model.CombinedImmunities ) } } );
            return paragraph.BindIsVisible( this, "Model." + nameof( Model.CombinedResistances ) + ".Count", "Model." + nameof( Model.CombinedWeaknesses ) + ".Count", "Model." + nameof( Model.CombinedImmunities ) + ".Count" );
        }

        /// <summary>
        /// Builds one group, such as "Resist 5 fire, 10 cold". An empty susceptibilities list gives
        /// no runs. For example, no immunities, resist 5 fire and vulnerable 5 cold give "Resist 5
        /// fire; Vulnerability 5 cold".
        /// </summary>
        private Inline CreateVulnerabilityInline(string header, ObservableList<CreatureSusceptibility<PowerKeyword>> susceptibilities, IObservableList precedingList, SummaryOptions options, params IObservableList[] earlierLists)
        {
            return susceptibilities.ToSpan( list =>
            {
                List<Inline> runs = new List<Inline>();

                if ( list.Count > 0 )
                {
                    // A leading "; " is added only when a list before this one has entries, so
                    // the Resist and Vulnerability groups are separated from what precedes them.
                    if ( precedingList.Count > 0 || earlierLists.Any( l => l.Count > 0 ) )
                        runs.Add( new Run( "; " ) );
                    
                    // Each entry is a space-joined span of amount, lower-cased name and Details.
                    // An amount of 0 or null turns into null, so the entry shows just the name.
                    IEnumerable<Inline> converted = list.Select( cs => cs.ToConcatenatedSpan( () => new Run( " " ), null,
                        new Func<Inline>( () => cs.Amount.ToRun( "CalculatedValue", cv => { return ( (double?)cv ).GetValueOrDefault() == 0 ? null : cv.ToString(); } ) ),
                        new Func<Inline>( () => cs.ToRun( "ReferencedObject.Name", n => ( (string)n ).ToLower() ) ),
                                                           "Details" ) );
                    runs.Add( new Bold( ( header + " " ).ToRun() ) );
                    // Alternate puts ", " runs between the converted entries after the bold
                    // header. The lazy Select is only run at this point.
                    runs.AddRange( converted.Alternate( () => ", ".ToRun() ) );
                }

                return runs;
            });
        }
        
        /// <summary>
        /// Renders "AC x; Fortitude y; Reflex z; Will w", with each value bound to its defense's
        /// CalculatedValue and looked up through MonsterHelpers.ToID.
        /// </summary>
        private Inline CreateDefensesInline( SummaryOptions options )
        {
            // ac, fort, ref, will
            return FormattingHelpers.JoinEntries( () => "; ".ToRun(),
                "AC".Header( Model.Defenses[ MonsterHelpers.ToID( Monster.DefenseName.ArmorClass ) ].ToRun( "CalculatedValue" ) ),
                "Fortitude".Header( Model.Defenses[ MonsterHelpers.ToID( Monster.DefenseName.Fortitude ) ].ToRun( "CalculatedValue" ) ),
                "Reflex".Header( Model.Defenses[ MonsterHelpers.ToID( Monster.DefenseName.Reflex ) ].ToRun( "CalculatedValue" ) ),
                "Will".Header( Model.Defenses[ MonsterHelpers.ToID( Monster.DefenseName.Will ) ].ToRun( "CalculatedValue" ) )
                );
        }

        /// <summary>
        /// Shows the combined regeneration value followed by its details as a parenthesized run,
        /// separated by a space. The paragraph's visibility is bound to the regeneration value.
        /// </summary>
        private Block CreateRegenerationLine(SummaryOptions options)
        {
            // regeneration 
            var paragraph = new Paragraph(
                "Regeneration".Header(
                    FormattingHelpers.JoinEntries( () => new Run( " " ),
                        this.ToRun( $"Model.{nameof( Model.CombinedRegeneration )}.CalculatedValue" ),
                        this.ToParenthesizedRun( $"Model.{nameof( Model.CombinedRegeneration )}.Details" )
                        )
                    )
                );

            return paragraph.BindIsVisible( this, $"Model.{nameof(Model.CombinedRegeneration)}.CalculatedValue" );
        }

        /// <summary>
        /// The HP value is followed by a part that depends on Bloodied. Above zero, a bold ";
        /// Bloodied " is followed by the bloodied value, so HP 60 with Bloodied 30 reads "HP 60;
        /// Bloodied 30". At zero or null, the bold part is empty and the minion note replaces the
        /// number.
        /// </summary>
        private Inline CreateHPInline(SummaryOptions options)
        {
            return
                 FormattingHelpers.JoinEntries(
                    "HP".Header( this.ToRun( $"Model.{nameof( Model.HitPoints )}.CalculatedValue" ) ),
                    FormattingHelpers.JoinEntries(
                        new Bold( this.ToRun( $"Model.{nameof( Model.Bloodied )}.CalculatedValue", cv => { return (double?)cv > 0 ? "; Bloodied " : string.Empty; }) ),
                        this.ToRun( $"Model.{nameof( Model.Bloodied )}.CalculatedValue",
                        cv => { return (double?)cv > 0 ? cv.ToStringSafe() : "; a missed attack never damages a minion"; } )
                     )
                    );
        }

        /// <summary>
        /// Shows all senses in one BindableRun driven by a multibinding. For each sense, its name
        /// path is added first, then all range paths follow in the same order. The converter pairs
        /// the n-th string with the n-th int.
        /// </summary>
        private Inline CreateSensesInline(SummaryOptions options)
        {
            return Model.CombinedSenses.ToSpan( list =>
            {
                List<Inline> runs = new List<Inline>();
                
																BindableRun nameBinding = new BindableRun();
																nameBinding.SetMultibinding( arr =>
																{
																				// Strings and ints are pulled out of the bound
																				// values separately and matched by position.
																				var names = arr.Where( obj => obj is string ).Cast<string>();
																				var ranges = arr.Where( obj => obj is int ).Cast<int>();
																				var enumR = ranges.GetEnumerator();
																				var ret = new List<string>();

																				foreach ( var s in names )
																				{
																								enumR.MoveNext();
																								// A range of 0 keeps the bare name. Any other range
																								// is added after it, so "blindsight" with range 10
																								// gives "blindsight 10".
																								if ( enumR.Current != 0 )
																												ret.Add( $"{s} {enumR.Current}" );
																								else
																												ret.Add( s );
																				}

																				// Duplicate entries are removed before title casing
																				// and joining with ", ". No senses gives an empty
																				// string.
																				if (ret.Count > 0)
																								return $"{String.Join(", ", ret.Distinct().Select(s => s.ToTitleCase()).ToArray())}";
																				return String.Empty;
																}, list.Select( or => new Pair<object, string>( or.Second, "ReferencedObject.Name" ) )
																	.Concat( list.Select( or => new Pair<object, string>( or.Second, "Range" ) ) ).ToArray() );

																runs.Add( nameBinding );

                return runs;
            } );
        }

        /// <summary>
        /// Renders bold "Initiative", a space, then the initiative value in
        /// NumberFormat.BonusFormat. A null value goes through ToStringSafe instead of ToString.
        /// </summary>
        private Inline CreateInitiativeInline(SummaryOptions options)
        {
            return FormattingHelpers.JoinEntries(
                () => new Run( " " ),
                new Bold( "Initiative".ToRun() ), this.ToRun( "Model.Initiative.CalculatedValue", (o) => { return ( (double?)o ).ToStringSafe( NumberFormat.BonusFormat ); }) );
        }

    }

}
