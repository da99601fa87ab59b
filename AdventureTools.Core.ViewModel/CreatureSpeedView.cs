/*
 * Edits one CreatureSpeed: the summary joins the referenced speed's name, the calculated speed
 * with comma grouping and the details, separated by spaces, and the editors add a speed field that
 * cannot go below zero and a details text field after the base class's components.
 */
using System;
using System.Collections.Generic;
using AlviVik.XAMLUtilities;
using System.Windows.Controls;

namespace AdventureTools.Core.ViewModel
{
    public class CreatureSpeedView : ObjectReferenceView<Speed, Speed, CreatureSpeed>
    {
        public CreatureSpeedView() : this (null)
        {
        }

        public CreatureSpeedView(CreatureSpeed model)
            : base(null, model)
        {

        }

        public TextBlock SummaryBlock
        {
            get
            {
                // A new summary and text block are built on every read of this property.
                var summaryState = new TextSummary(this, "SummaryBlock");

                summaryState.AddSeparatedLine(" ",
                    Model.ReferencedObject.Name.ToRun(),
                    summaryState.CalculatedNumberSummary(null, NumberFormat.CommasFormat, Model.Speed),
                    Model.Details.ToRun()
                );

                return summaryState.CreateDraggableSummaryTextBlock();
            }
        }

        protected override IEnumerable<object> CreateEditableComponents()
        {
            foreach (Object o in base.CreateEditableComponents())
                yield return o;

            yield return new SimpleAdjustableNumberView(Model.Speed) { CalculatedValueField = { MinimumValue = 0 } };

            yield return new SimpleEditableView("Details", new TextEditField(Model, "Details"));
        }
    }
}
