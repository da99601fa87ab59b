/*
 * Computes an attack bonus from the owner's level plus any amount that the owner's role lists
 * under this definition's ID. It recalculates whenever the level or the referenced role changes.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	[DataContract]
	public class AttackBonusDefinition : CalculatedNumberDefinition<CalculatedNumber, IBaseGameObject>
	{
		[Serialize(Modes = SerializationMode.QuickBuild)]
		public string DefenseName { get; set; }
		public override double? CalculateOverride(CalculatedNumber number)
		{
			var owner = GetOwner(number);

			if (owner.Role.ReferencedObject.AttackBonuses.Keys.Contains(ID))
			{
				// Level 5 and a role bonus of 2 give 7; with no entry the result is just the
				// level.
				return owner.Role.ReferencedObject.AttackBonuses[ID] + owner.Level;
			}
			else
			{
				return owner.Level;
			}
		}
		public override void AttachToOwnerOverride(CalculatedNumber number)
		{
			var owner = GetOwner(number);

			AddRecalculatePropertyListener(number, owner, "Level");
			AddRecalculatePropertyListener(number, owner.Role, "ReferencedObject");
		}
		public override void DetachFromOwnerOverride(CalculatedNumber number, IBaseGameObject owner)
		{
			// Listeners come off the owner that is passed in, matching the two that
			// AttachToOwnerOverride added.
			RemoveRecalculatePropertyListener(number, owner, "Level");
			RemoveRecalculatePropertyListener(number, owner.Role, "ReferencedObject");
		}
	}
}
