/*
 * Wraps a DamageValue model and builds its editor: the view mirrors the model's Expression into
 * its own validated Expression property, listens for TypeBonus changes on the model's
 * AverageDamage, and yields groups of edit fields. AttachToModel creates the binding and registers
 * the listener. DetachFromModel disposes the binding and removes the listener. A TypeBonus change
 * raises an "EditableView" change notification on this view. The fields that are yielded depend on
 * whether the damage type is "None".
 */
using System;
using System.Collections.Generic;
using AlviVik.XAMLUtilities;
using System.ComponentModel;
using System.Windows.Controls;

namespace AdventureTools.Core.ViewModel
{
    public class DamageValueView : EditableViewModel<DamageValue>
    {
        
        public static PropertyUpdatePropertyData ExpressionProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(DamageValueView), "Expression");

        private IDisposable expressionBinding;
        protected override void AttachToModel()
        {
            base.AttachToModel();
            // The binding is kept so that DetachFromModel can dispose it.
            expressionBinding = AlviVik.XAMLUtilities.ValueHelpers.BoundTo<DamageValueView>(this, ExpressionProperty, this.Model, DamageValue.ExpressionProperty);
            // The handler is static and reaches this view through the key, which holds the view at
            // index 0, instead of capturing it.
            WeakEventHelpers.AddPropertyChangedListener(this.Model.AverageDamage, new EventKey(true, this, Model.AverageDamage), "TypeBonus", AverageDamage_TypeBonusChanged);
        }
        protected override void DetachFromModel(DamageValue oldValue)
        {
            base.DetachFromModel(oldValue);
            // The field is cleared after disposal, so a second detach does nothing to the binding.
            if (expressionBinding != null)
            {
                expressionBinding.Dispose();
                expressionBinding = null;
            }
            // The key is built from the same parts as in AttachToModel so that it matches the
            // registration being removed.
            WeakEventHelpers.RemovePropertyChangedListener(Model.AverageDamage, new EventKey(true, this, this.Model.AverageDamage), "TypeBonus");
        }
        private static void AverageDamage_TypeBonusChanged(object sender, EventKey key, PropertyChangedEventArgs e)
        {
            // Index 0 is the view passed as the second EventKey argument when the listener was
            // registered.
            key.GetValue<DamageValueView>(0).OnPropertyChanged("EditableView");
        }

        private string _Expression;
        [CallOnChangedMethod]
        public string Expression
        {
            get { return ExpressionProperty.GetPropertyValue(this, ref _Expression); }
            set { ExpressionProperty.UpdatePropertyValue(this, ref _Expression, value); }
        }
        /// <summary>
        /// A null expression is accepted. Any text that DamageRegex rejects throws, and the
        /// exception reaches whoever set Expression, including the model binding.
        /// </summary>
        protected void OnExpressionChanged()
        {
            if (Expression != null && DamageValue.DamageRegex.IsMatch(Expression) == false)
            {
                throw new System.Exception("Invalid damage expression");
            }
        }


        public DamageValueView(DamageValue model)
            : base(model)
        {

        }
        /// <summary>
        /// Creates the view with a null model.
        /// </summary>
        public DamageValueView() : this(null) 
        {
        }
        protected override IEnumerable<object> CreateEditableComponents()
        {
            // A type of "None" turns the editor into a single type picker.
            bool isEditable = this.Model.AverageDamage.Type != "None";
            #region Damage Type
            // With type "None", only the damage-type chooser is produced and the iterator ends.
            // The average and dice groups are never yielded.
            if (!isEditable)
            {
                yield return new SimpleEditableView("Damage Type",
                    new ChoiceEditField(this.Model.AverageDamage, "TypeBonus")
                    {
                        Choices = AverageDamageDefinition.StandardDamageTypes,
                        DisplayMemberPath = "DisplayName",
                    });
                yield break;
            }
            #endregion

            #region Average Damage
            // The average damage slider moves in steps of 0.5.
            var averageDamageView = new CalculatedNumberView<CalculatedNumber, double>("Average Damage", this.Model.AverageDamage)
            {
                TickFrequency = 0.5,
            };
            // The calculated average is never allowed below 1.
            averageDamageView.CalculatedValueField.MinimumValue = 1d;
            // The first group shows the type chooser, the expression text box bound to this view's
            // Expression (not the model's), and the average, each placed in a single column.
            yield return
                new GroupEditView(Model)
                {
                    ItemFields = new object[]{
                        new SimpleEditableView("Type",
                            new ChoiceEditField(this.Model.AverageDamage, "TypeBonus")
                            {
                                Choices = AverageDamageDefinition.StandardDamageTypes,
                                DisplayMemberPath = "DisplayName",
                            }
                        ),
                        new SimpleEditableView("Damage",
                            new TextEditField(this, "Expression")
                        )
                        {
                            IsEnabled = isEditable,
                        },
                        averageDamageView
                    },
                    ItemsPanel = new ItemsPanelTemplate(TemplateHelpers.Uniform(null, 1))
                };
            #endregion

            #region Dice
            // The second group limits dice sides to 4, 6, 8, 10 or 12 and takes the modifier from
            // the standard DamageModifiers list.
            yield return
                new GroupEditView(Model)
                {
                    ItemFields = new object[]{
                        new SimpleEditableView("Dice Sides",
                            new ChoiceEditField(this.Model, "DiceSides")
                            {
                                Choices = new int[] { 4, 6, 8, 10, 12 },                                
                                IsEnabled = isEditable,
                            }

                        ),
                        new SimpleEditableView("Modifier",
                            new ChoiceEditField(this.Model.AverageDamage, "ModifierBonus")
                            {
                                Choices = AverageDamageDefinition.DamageModifiers,
                                DisplayMemberPath = "DisplayName",
                                IsEnabled = isEditable,
                            }

                        )                        
                    },
                    ItemsPanel = new ItemsPanelTemplate(TemplateHelpers.Uniform(null, 1))
                };
            #endregion
        }

    }
}
