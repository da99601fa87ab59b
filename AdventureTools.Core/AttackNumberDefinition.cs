/*
 * Takes an attack number's value from the owner's attack bonus for the defense that the number
 * references. Attaching listens to the owner's Role and Level and to every attack bonus entry, and
 * detaching removes the same set from the owner that is passed in.
 */
using System.Linq;
using System.Runtime.Serialization;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	[DataContract]
	public class AttackNumberDefinition : CalculatedNumberDefinition<AttackNumber, IBaseGameObject>
	{
		public override double? CalculateOverride(AttackNumber number)
		{
			var owner = GetOwner(number);

			// Without an owner or a chosen defense there is no value, and the result is null.
			if (owner != null && number.Defense.ReferencedObject != null)
			{
				return owner.AttackBonuses[number.Defense.ReferencedObject].CalculatedValue;
			}

			return null;
		}
		public override void AttachToOwnerOverride(AttackNumber number)
		{
			AddRecalculatePropertyListener(number, GetOwner(number), "Role");
			AddRecalculatePropertyListener(number, GetOwner(number), "Level");

			var ownerAttackBonuses = GetOwner(number).AttackBonuses;

			if (ownerAttackBonuses != null)
			{
				// Listening to each AttackBonusDefinition's entry, not only the current defense's,
				// means that a change to any attack bonus triggers a recalculation.
				foreach (var attackBonusDefinition in ModelRoots<CoreData>.Instance.CalculatedNumberDefinitions.OfType<AttackBonusDefinition>())
				{
					AddRecalculatePropertyListener(number, ownerAttackBonuses[attackBonusDefinition], "CalculatedValue");
				}
			}
		}
		public override void DetachFromOwnerOverride(AttackNumber number, IBaseGameObject owner)
		{
			RemoveRecalculatePropertyListener(number, owner, "Role");
			RemoveRecalculatePropertyListener(number, owner, "Level");

			// The owner the listeners were added to is the one passed in; the number's own chain may
			// already lead elsewhere or nowhere.
			var ownerAttackBonuses = owner != null ? owner.AttackBonuses : null;

			if (ownerAttackBonuses != null)
			{
				foreach (var attackBonusDefinition in ModelRoots<CoreData>.Instance.CalculatedNumberDefinitions.OfType<AttackBonusDefinition>())
				{
					RemoveRecalculatePropertyListener(number, ownerAttackBonuses[attackBonusDefinition], "CalculatedValue");
				}
			}
		}
	}
}
