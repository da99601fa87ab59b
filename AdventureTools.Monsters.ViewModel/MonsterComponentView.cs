/*
 * Abstract view model for one monster component that builds its formatted summary: a grey header
 * paragraph with a bound name line, then a styled section with the body. The name line joins an
 * attack icon, the bold name, lowercased keywords, a subclass-supplied post-separator part and,
 * for auras, the range text. Subclasses supply Type, the body blocks, the post-separator inline
 * and the property paths that rebuild it. Monster name and level come from the owning Monster, and
 * components sort by name.
 */
using AlviVik.XAMLUtilities;
using AdventureTools.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Linq;
using System;
using System.Collections;
using AdventureTools.Monsters;

namespace AdventureTools.Monsters.ViewModel
{
	public abstract class MonsterComponentView<TComponentType> : EditableViewModel<TComponentType>, ICreateSummary, IListedObject, IInitializeTextHost, IMonsterComponentView
		where TComponentType : MonsterComponent
	{
		private string _GroupHeader;
		public static PropertyUpdatePropertyData GroupHeaderProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(MonsterComponentView<TComponentType>), nameof(GroupHeader));

		static MonsterComponentView()
		{
			// Runs once per closed generic type, since each TComponentType gets its own static
			// constructor.
			ModelProperty.AddPropertyStores(typeof(MonsterComponentView<TComponentType>), new ListenForPropertyChangedAttribute(nameof(IMonsterComponentView.Name)){Weak = true});
		}

		public MonsterComponentView()
		{
			ViewID = "Trait";
		}

		public MonsterComponentView(TComponentType model)
			: base(model)
		{
			ViewID = "Trait";
		}

		public IList ParentList
		{
			get;
			set;
		}

		public string MonsterName
		{
			get
			{
				// Read from the owning Monster on every access rather than cached.
				return OwnershipHelpers.GetOwner<Monster>(Model).Name;
			}
		}

		public int MonsterLevel
		{
			get
			{
				return OwnershipHelpers.GetOwner<Monster>(Model).Level;
			}
		}

		protected void Model_NameChanged()
		{
			Name = Model.Name;
		}

		[RefreshListPropertyStorage]
		public string GroupHeader
		{
			get
			{
				return GroupHeaderProperty.GetPropertyValue<string>(this, ref _GroupHeader);
			}
			set
			{
				GroupHeaderProperty.UpdatePropertyValue(this, ref _GroupHeader, value);
			}
		}

		/// <summary>
		/// Does nothing here; subclasses may override it.
		/// </summary>
		public virtual void ForceGroupHeader(string newHeader)
		{
			
		}

		public abstract string Type
		{
			get;
		}

		/// <summary>
		/// Yields two blocks in order: the name paragraph, then the body section.
		/// </summary>
		public virtual IEnumerable<Block> CreateSummary(SummaryOptions options)
		{
			yield return FormattingHelpers.SetStyleReference(new Paragraph(CreateNameInline(options)), "LightGreyPaddedCellStyle");

			var sectionContents = FormattingHelpers.SetStyleReference(new Section(), BodyStyleName);
			// The body is materialized once so that the paragraph styling pass and
			// SetBlockContents work on the same block instances rather than on a second
			// enumeration.
			var bodyBlocks = CreateSummaryBody(options).ToArray();

			// With the default null style, body paragraphs keep whatever styles CreateSummaryBody
			// gave them.
			if (BodyParagraphStyleName != null)
			{
				foreach (var p in FormattingHelpers.FlattenBlocks(bodyBlocks))
					FormattingHelpers.SetStyleReference(p, BodyParagraphStyleName);
			}

			FormattingHelpers.SetBlockContents(sectionContents, bodyBlocks);
			yield return sectionContents;
		}

		protected virtual string BodyStyleName
		{
			get
			{
				return "LightGreenIndentedBlockStyle";
			}
		}

		protected virtual string BodyParagraphStyleName
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Makes the summary host a drag source that only allows copying, styled with the
		/// SummaryStyle key.
		/// </summary>
		public Section InitializeHost(Section host, SummaryOptions options)
		{
			DragAndDrop.SetDragStyleKey(host, "SummaryStyle");
			host.SetValue(DragAndDrop.AllowedDragEffectsProperty, DragDropEffects.Copy);
			return host;
		}

		protected abstract IEnumerable<Block> CreateSummaryBody(SummaryOptions options);
		protected abstract Inline CreatePostSeparatorInline();
		protected abstract IEnumerable<string> PostSeparatorProperties
		{
			get;
		}

		private Inline CreateNameInline(SummaryOptions options)
		{
			// Taken from settings for these options and applied to the whole joined line at the
			// end.
			var fontSize =  global::AdventureTools.Core.Properties.Settings.Default.GetBodyFontSize(options);

			var attackSpan = new BindableRun(){FontFamily = DnDIcon.DnDAttackFontFamily};
			// The binding values arrive in pair order: objs[0] is Model.IsBasic and objs[1] is
			// Type, so the icon updates when either changes.
			attackSpan.SetMultibinding(objs => StringHelpers.ConcatNonNull(DnDIcon.GetIconText(DnDIcon.GetAttackTypeIdentifier((bool)objs[0], (string)objs[1])), " "), new Pair<object, string>(this, "Model.IsBasic"), new Pair<object, string>(this, nameof(Type)));

			var keywordSpan = StringHelpers.ToSpan(Model.Keywords, keywordReferences =>
			{
				var keywords = new List<Inline>();
				// Skips references with no target or an empty name; each remaining name is bound
				// and shown in lower case.
				IEnumerable<Inline> keywordRuns = ListHelpers.NonNull(keywordReferences, r => r.ReferencedObject).Where(r => !r.ReferencedObject.Name.IsNullOrEmpty()).Select(r => StringHelpers.ToRun(r, nameof(r.ReferencedObject) + "." + nameof(r.ReferencedObject.Name), n => ((string)n).ToLower()));
				// With no usable keywords, nothing is emitted, not even the parentheses.
				if (keywordRuns.Count() > 0)
				{
					keywords.Add(StringHelpers.ToRun(" ("));
					keywords.AddRange(keywordRuns.Alternate(() => StringHelpers.ToRun(", ")));
					keywords.Add(StringHelpers.ToRun(")"));
				}

				return keywords;
			});
			// The values passed in are ignored; each change to a PostSeparatorProperties path
			// calls CreatePostSeparatorInline again, and a null result leaves the span empty
			// instead of showing a lone bullet.
			var extra = new BindableSpan(objs =>
			{
				var list = new List<Inline>();
				var post = CreatePostSeparatorInline();
				if (post != null)
				{
					list.Add(FormattingHelpers.Header(" •", post));
				}

				return list;
			}, PostSeparatorProperties.Select(s => new Pair<object, string>(this, s)).ToArray());

			// objs[0] is Model.Usage and objs[1] is Model.Range; the range text appears only when
			// the usage equals Aura.
			var specialSpan = new BindableSpan(objs =>
			{
				var usage = objs[0] as string;
				var value = objs[1] as string;

				var specials = new List<Inline>();
				if (usage.EqualsInvariant("Aura"))
					specials.Add(new Run(value));

				return specials;
			}, GeneralHelpers.CreatePair<object, string>(this, "Model.Usage"), GeneralHelpers.CreatePair<object, string>(this, "Model.Range"));

			// Pieces appear in this order: icon, bold bound name, keywords, post-separator part,
			// aura text.
			var result = FormattingHelpers.JoinEntries(attackSpan, new Bold(StringHelpers.ToRun(this, nameof(Model) + "." + nameof(Model.Name))), keywordSpan, extra, specialSpan);

			return FormattingHelpers.SetFontSize(result, fontSize);
		}

		public override int CompareModelTo(TComponentType other)
		{
			// Orders by name with current-culture string comparison.
			return StringComparer.CurrentCulture.Compare(Model.Name, other.Name);
		}
	}
}
