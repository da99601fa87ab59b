/*
 * Builds the bordered edit view for an ItemAndQuantity: one group whose fields, an item reference
 * and a quantity, are laid out in a single uniform row.
 */
#region Using Directives

using AdventureTools.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AlviVik.XAMLUtilities;

#endregion

namespace AdventureTools.Monsters.ViewModel
{
    /// <summary>
    /// Responsible for providing a view of a <see cref="ItemAndQuantity"/> object
    /// </summary>
    public class ItemAndQuantityEditView : EditableViewModel<ItemAndQuantity>
    {
        public ItemAndQuantityEditView() : this(null)
        {
        }

        public ItemAndQuantityEditView(ItemAndQuantity? model) : base(model)
        {
            // Same name as ViewKeys.BorderedEditKey.
            ViewID = "BorderedEdit";
        }

        private IEnumerable<object> ItemEditFields
        {
            get
            {
                yield return new ObjectReferenceView<Item>(Model.Item)
                {
                    Name = "Name",
                    AllowCustom = true,
                };
                // Quantity is bound to the model's Quantity property and cannot go below 1. Both
                // fields are created anew each time ItemFields is enumerated.
                yield return new SimpleEditableView("Quantity", new NumberEditField<int>(Model, nameof(ItemAndQuantity.Quantity))
                {
                    MinimumValue = 1,
                });
            }
        }

        protected override IEnumerable<object> CreateEditableComponents()
        {
            // Only this one component is yielded, and both fields live inside it.
            yield return new GroupEditView(Model)
            {
                ItemFields = ItemEditFields,
                ItemsPanel = new ItemsPanelTemplate(TemplateHelpers.Uniform(rows: 1)),
            };
        }
    }
}
