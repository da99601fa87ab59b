/*
 * Edit view for a sense reference: the base reference editor's components plus a Range field of at
 * least 0, all wrapped in one group.
 */
#region Using Directives

using AdventureTools.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVik.XAMLUtilities;

#endregion

namespace AdventureTools.Monsters.ViewModel;

public class SenseReferenceView : ObjectReferenceView<Sense, Sense, SenseReference>
{
    public SenseReferenceView() : this(null)
    {
    }

    public SenseReferenceView(SenseReference? model) : base(model)
    {

    }

    protected override IEnumerable<object> CreateEditableComponents()
    {
        yield return new GroupEditView(Model)
        {
            ItemFields = BaseEditableComponents().Concat(new object[]{ new SimpleEditableView("Range", new NumberEditField<int>(Model,
                nameof(SenseReference.Range))
            {
                MinimumValue = 0,
            }
            ), }),
        };
    }

    /// <summary>
    /// The base call sits in its own non-iterator member because C# warns about base access inside
    /// an iterator block such as CreateEditableComponents.
    /// </summary>
    private IEnumerable<object> BaseEditableComponents() => base.CreateEditableComponents();
}
