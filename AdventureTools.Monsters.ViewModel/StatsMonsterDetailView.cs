using System;
using AlviVik.XAMLUtilities;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Linq;
using AdventureTools.Core.ViewModel;
using System.Collections.Generic;
using AdventureTools;
using AdventureTools.Core;

namespace AdventureTools.Monsters.ViewModel
{
	/// <summary>
	/// Presents a monster's alignment, languages, ability scores, skills and equipment two ways: as
	/// editable components, and as summary blocks whose contents are bound to the model so they
	/// rebuild when the underlying values change.
	/// </summary>
	public class StatsMonsterDetailView : MonsterDetailView, ICreateSummary, IViewID, IInitializeTextHost
	{
		#region Construction
		public StatsMonsterDetailView()
		: this(null)
		{
		}

		/// <summary>
		/// Besides the base setup for the given model, sets the display name "Ability Scores" and
		/// the view ID "Details".
		/// </summary>
		public StatsMonsterDetailView(Monster model)
		: base(model)
		{
			Name="Ability Scores";
			ViewID="Details";
		}
		#endregion // Construction

		#region EditableViewModel<Monster,MonsterView> Overrides
		protected override void AttachToModel()
		{
			base.AttachToModel();
		}

		protected override void DetachFromModel(Monster oldValue)
		{
			base.DetachFromModel(oldValue);
		}

		/// <summary>
		/// An iterator: each component is built only when the caller enumerates, reading Model at
		/// that moment, and the components come out in the order alignment, languages, ability
		/// scores, skills, equipment.
		/// </summary>
		protected override IEnumerable<object> CreateEditableComponents()
		{
			{
				ObjectReferenceView<Alignment> alignment=new ObjectReferenceView<Alignment>(Model.Alignment);
				alignment.Name="Alignment";
				alignment.AllowCustom=true;
				alignment.InfoObject="Alignment";
				yield return alignment;
			}
			{
				// The callback configures each language reference view to default to its first
				// entry and to accept custom values.
				ListViewModel languages=new ListViewModel("Languages",Model.Languages.GetViewModel(this,(ObjectReferenceView<Language> view) =>
				{
					view.DefaultToFirst=true;
					view.AllowCustom=true;
				}));
				languages.ItemContainerStyleSelector=new ByKeyStyleSelector("EditListItemStyle");
				languages.InfoObject=typeof(Language);
				yield return languages;
			}
			{
				// Scores are sorted by ID and each is fetched again by ID; the "as" cast yields
				// null for a stored number that is not a SimpleAdjustableNumber. The list has a
				// fixed membership and no reset.
				ListViewModel abilityScores=new ListViewModel("Ability Scores",Model.AbilityScores.Values.OrderBy((AdventureTools.Core.CalculatedNumber number)=>number.ID).Select((number)=>new SimpleAdjustableNumberView(Model.AbilityScores[number.ID] as AdventureTools.Core.SimpleAdjustableNumber)));
				abilityScores.ItemContainerStyleSelector=new ByKeyStyleSelector("EditListItemStyle");
				abilityScores.AllowAddAndRemove=false;
				abilityScores.AllowReset=false;
				abilityScores.InfoObject="AbilityScores";
				yield return abilityScores;
			}
			{
				// One row per SkillDefinition in the core data, ordered by name, each mapped to
				// the model's SkillNumber for that definition.
				ListViewModel skills=new ListViewModel("Skills",ModelRoots<CoreData>.Instance.CalculatedNumberDefinitions.OfType<SkillDefinition>().OrderBy((SkillDefinition s)=>s.Name).Select((skill)=>new SkillNumberView(Model.Skills[skill] as SkillNumber)));
				skills.ItemContainerStyleSelector=new ByKeyStyleSelector("EditListItemStyle");
				skills.AllowAddAndRemove=false;
				skills.AllowReset=false;
				yield return skills;
			}
			{
				ListViewModel equipment=new ListViewModel("Equipment",Model.Items.GetViewModel(this,(ItemAndQuantityEditView view) =>
				{
					view.ViewID="BorderedEdit";
				}));
				equipment.ItemContainerStyleSelector=new ByKeyStyleSelector("EditListItemStyle");
				yield return equipment;
			}
		}
		#endregion // EditableViewModel<Monster,MonsterView> Overrides

		#region ICreateSummary Members
		/// <summary>
		/// Yields, in order, the skills line, the ability score table, the alignment and languages
		/// paragraph, the equipment paragraph and, only for official monsters, the source line.
		/// </summary>
		public IEnumerable<Block> CreateSummary(SummaryOptions options)
		{
			yield return FormattingHelpers.SetStyleReference(CreateSkillsLine(options),"LightGreyPaddedStyle");
			// The six score inlines are passed after the 3 and 2 arguments in the order AB1, AB3,
			// AB5, AB2, AB4, AB6.
			yield return FormattingHelpers.SetStyleReference(FormattingHelpers.CreateTable(3,2,null,
				CreateAbilityScoreInline("AB1",options),
				CreateAbilityScoreInline("AB3",options),
				CreateAbilityScoreInline("AB5",options),
				CreateAbilityScoreInline("AB2",options),
				CreateAbilityScoreInline("AB4",options),
				CreateAbilityScoreInline("AB6",options)
				),"LightGreyPaddedStyle");
			// JoinEntries puts an empty Run between alignment and languages; the visible gap comes
			// from the no-break spaces at the start of the languages text.
			yield return FormattingHelpers.SetWrapInTable(FormattingHelpers.SetStyleReference(new Paragraph(FormattingHelpers.JoinEntries(()=>new Run(),
				CreateAlignmentInline(options),
				CreateLanguageInline(options)
				)),"LightGreenPaddedBlockStyle"),true);
			// The equipment paragraph's visibility is bound to Model.CombinedItems.Count.
			yield return FormattingHelpers.SetWrapInTable(FormattingHelpers.SetStyleReference(FormattingHelpers.BindIsVisible(new Paragraph(CreateEquipmentInline(options)),this,"Model.CombinedItems.Count"),"LightGreenPaddedBlockStyle"),true);

			// Requires the source book reference to resolve, because its URL feeds both the link
			// target and the command.
			if (Model.IsOfficial&&(Model.SourceBook.ReferencedObject!=null))
			{
				// In Document mode the hyperlinks get no command and keep only NavigateUri; in
				// other modes a click runs OpenBook or OpenCompendium. new Uri throws if a URL
				// string is not a valid absolute URI.
				yield return FormattingHelpers.SetStyleReference(
					new Paragraph(FormattingHelpers.JoinEntries(()=>StringHelpers.ToRun(" "),
						StringHelpers.ToRun("Monster found in"),
						new Hyperlink(StringHelpers.ToRun(Model.SourceBookName))
						{
							IsEnabled=true,
							NavigateUri=new Uri(Model.SourceBook.ReferencedObject.URL),
							Command=options.SummaryMode!=SummaryMode.Document?new DelegateCommand()
							{
								Description=Model.SourceBook.ReferencedObject.URL,
								Execute=OpenBook
							}:null
						},
						StringHelpers.ToRun("and"),
						new Hyperlink(StringHelpers.ToRun("Compendium"))
						{
							IsEnabled=true,
							Command=options.SummaryMode!=SummaryMode.Document?new DelegateCommand()
							{
								Description=Model.CompendiumUrl,
								Execute=OpenCompendium
							}:null,
							NavigateUri=new Uri(Model.CompendiumUrl)
						})),"WhitePaddedBlockStyle");
			}
		}
		#endregion // ICreateSummary Members

		#region Attribut modifier (just stat line)
		/// <summary>
		/// Renders "name value (modifier)" for one ability. The three binding sources are the
		/// score's CalculatedValue, the score object itself (empty path, arriving as o[1]) and
		/// Model.TemplateApplications, so a change to any of them rebuilds the span. Example: Name
		/// "Dexterity" with CalculatedValue 14 gives "Dex 14 " followed by the modifier in
		/// BonusFormat; Substring throws on a name shorter than three characters.
		/// </summary>
		private Inline CreateAbilityScoreInline(string id,SummaryOptions options)
		{
			BindableSpan span=new BindableSpan();
			span.SetMultibinding((object[] o) =>
			{
				List<Inline> ret=new List<Inline>();

				AbilityScoreNumber abilityScore=o[1] as AbilityScoreNumber;

				ret.Add(new Bold(StringHelpers.ToRun(string.Format("{0} ",abilityScore.Name.Substring(0,3)))));
				ret.Add(StringHelpers.ToRun(StringHelpers.ToStringSafe(abilityScore.CalculatedValue)));
				ret.Add(StringHelpers.ToRun(string.Format(" ({0})",abilityScore.AttackModifier.ToString(NumberFormat.BonusFormat))));

				return ret;
			},new Pair<object,string>(Model.AbilityScores[id],nameof(AbilityScoreNumber.CalculatedValue)),
				new Pair<object,string>(Model.AbilityScores[id],string.Empty),
				new Pair<object,string>(this,nameof(Model)+"."+nameof(Model.TemplateApplications)));
			return span;
		}
		#endregion // Attribut modifier

		#region Skills
		/// <summary>
		/// Returns the skills paragraph wrapped in a table; the binding callback shows or hides
		/// that table itself, so the line disappears when no skill qualifies.
		/// </summary>
		private Block CreateSkillsLine(SummaryOptions options)
		{
			bool verbose=false;
			{
				BindableSpan skillsSpan=new BindableSpan();
				// Used only to register each skill's CalculatedValue as a binding source, so that
				// a changed skill value rebuilds the line.
				IEnumerable<SkillNumber> skillNumbers=ModelRoots<CoreData>.Instance.CalculatedNumberDefinitions.OfType<SkillDefinition>().OrderBy((SkillDefinition s)=>s.Name).Select((skill)=>Model.Skills[skill] as SkillNumber);
				Table table=FormattingHelpers.ToTable(new Paragraph(skillsSpan));
				skillsSpan.SetMultibinding(
				delegate(object[] o)
				{
					var inlines=new List<Inline>();

					// o[0] is Model.Skills, the first binding pair.
					var skillNumberCollection=o[0] as AdventureTools.Core.CalculatedNumberCollection;
					IEnumerable<Inline> skills;
					if (verbose)
					{
						skills=skillNumberCollection.Values.
							Cast<SkillNumber>().
							Where((SkillNumber sk)=>(sk.Name!="Perception"&&sk.Trained)||sk.CalculatedValue!=sk.PureCalculatedValue).
					Select((sk)=>StringHelpers.ToRun(string.Format("{0} {1}",sk.Name,StringHelpers.ToStringSafe(sk.CalculatedValue,NumberFormat.BonusFormat))));
					}
					else
					{
						// Keeps every skill except Perception that is trained or differs from its
						// reset state, showing a null value as 0. Example: an untrained skill with
						// SameAfterReset true is left out.
						skills=skillNumberCollection.Values.
							Cast<SkillNumber>().
							Where((SkillNumber sk)=>sk.Name!="Perception"&&(!sk.SameAfterReset||sk.Trained)).
							Select((SkillNumber sk) =>new
							{
								sk=sk,
								calculated=sk.CalculatedValue?? 0
							}).
							Select((a)=>StringHelpers.ToRun(string.Format("{0} {1:"+NumberFormat.BonusFormat+"}",a.sk.Name,a.calculated)));
					}
					// Count() enumerates the lazy query, and the AddRange below enumerates it
					// again.
					if (skills.Count()>0)
					{
						inlines.Add(new Bold(StringHelpers.ToRun("Skills ")));
						// Alternate inserts a ", " run between consecutive skill runs.
						inlines.AddRange(skills.Alternate(()=>StringHelpers.ToRun(", ")));
						FormattingHelpers.SetIsVisible(table,true);
					}
					else
					{
						FormattingHelpers.SetIsVisible(table,false);
					}

					return inlines;
				},new[] {new Pair<object,string>(this,"Model."+nameof(Model.Skills)),
				new Pair<object,string>(this,nameof(Model)+"."+nameof(Model.TemplateApplications))}.
				Concat(skillNumbers.Select((SkillNumber number)=>new Pair<object,string>(number,"CalculatedValue"))).ToArray());
				return table;
			}
		}
		#endregion // Skills
		#region Languages
		/// <summary>
		/// ToSpan rebuilds this inline from CombinedLanguages, whose entries pair a color with a
		/// language reference; an empty collection shows an em dash after the label.
		/// </summary>
		private Inline CreateLanguageInline(SummaryOptions options)
		{
			bool verbose=false;
			return Model.CombinedLanguages.ToSpan(
				delegate(ObservableList<Pair<Color,ObjectReference<Language>>> combinedLanguages)
				{
					var ret=new List<Inline>();

					// The no-break spaces separate this label from the alignment text that
					// precedes it in the same paragraph.
					ret.Add(new Bold(StringHelpers.ToRun("\u00A0\u00A0\u00A0\u00A0\u00A0Languages ")));
					if (combinedLanguages.Count()>0)
					{
						if (verbose)
						{
							ret.AddRange(combinedLanguages.Where((Pair<Color,ObjectReference<Language>> p)=>p.Second.ReferencedObject!=null).
								Select((Pair<Color,ObjectReference<Language>> p) => FormattingHelpers.SetFontColor(StringHelpers.ToRun(p.Second.ReferencedObject.Name),p.First)).Alternate(()=>StringHelpers.ToRun(", ")).ToArray()
								);
						}
						else
						{
							// Colors are dropped and Distinct removes repeated references, so a
							// language reached twice is listed once; each run is bound to
							// ReferencedObject.Name.
							ret.AddRange(combinedLanguages.
								Select((Pair<Color,ObjectReference<Language>> p)=>p.Second).Distinct().Select((ObjectReference<Language> s) => s.ToRun("ReferencedObject.Name")).Alternate(()=>StringHelpers.ToRun(", ")));
						}
					}
					else
						ret.Add(new Run("—"));

					return ret;
				});
		}
		#endregion // Languages

		#region Alignment
		private Inline CreateAlignmentInline(SummaryOptions options)
		{
			// The alignment name is read through Model.CombinedAlignment and shown lowercased
			// under the "Alignment" header.
			return FormattingHelpers.Header("Alignment",StringHelpers.ToLowerRun(this,"Model."+nameof(Model.CombinedAlignment)+".ReferencedObject.Name"));
		}
		#endregion // Alignment

		#region Extra Equipment
		/// <summary>
		/// For no items the list stays empty and the paragraph is hidden by its Count binding. Each
		/// entry is the lowercased item name plus a quantity suffix; for example, quantity 3 gives
		/// " x3", while quantity 1 adds nothing. The (int) cast expects Quantity to arrive as a
		/// boxed int.
		/// </summary>
		private Inline CreateEquipmentInline(SummaryOptions options)
		{
			bool verbose=false;
			return Model.CombinedItems.ToSpan(
				delegate(ObservableList<Pair<Color,ItemAndQuantity>> items)
				{
					var ret=new List<Inline>();
					if (items.Count()>0)
					{
						ret.Add(new Bold(StringHelpers.ToRun("Equipment ")));
						if (verbose)
						{
							ret.Add(FormattingHelpers.JoinEntries(()=>StringHelpers.ToRun(", "),items.Select((Pair<Color,ItemAndQuantity> iq) => FormattingHelpers.SetFontColor(FormattingHelpers.JoinEntries(()=>new Run(string.Empty),
								iq.Second.Item.ToLowerRun("ReferencedObject.Name"),
								StringHelpers.ToRun(iq.Second,"Quantity",(object q)=>(int)q>=2?string.Format(" x{0}",q):string.Empty)),iq.First)).ToArray()));
						}
						else
						{
							ret.Add(FormattingHelpers.JoinEntries(()=>StringHelpers.ToRun(", "),items.Select((Pair<Color,ItemAndQuantity> iq) =>FormattingHelpers.JoinEntries(()=>new Run(string.Empty),
								iq.Second.Item.ToLowerRun("ReferencedObject.Name"),
								StringHelpers.ToRun(iq.Second,"Quantity",(object q)=>(int)q>=2?string.Format(" x{0}",q):string.Empty))).ToArray()));
						}
					}

					return ret;
				});
		}
		#endregion // Extra Equipment

		#region Notes
		/// <summary>
		/// Passes the book URL as the argument to the default browser; the command parameter is
		/// ignored.
		/// </summary>
		private void OpenBook(object o)
		{
			System.Diagnostics.Process.Start(SystemHelpers.GetDefaultBrowserPath(),Model.SourceBook.ReferencedObject.URL);
		}
		private void OpenCompendium(object o)
		{
			System.Diagnostics.Process.Start(SystemHelpers.GetDefaultBrowserPath(),Model.CompendiumUrl);
		}
		#endregion // Notes
		/// <summary>
		/// Returns the host unchanged; all summary content comes from CreateSummary.
		/// </summary>
		public Section InitializeHost(Section host, SummaryOptions options)
		{
			return host;
		}
	}
}
