/*
 * Monster speed with a fixed base value of 6. It attaches no listeners, because nothing it reads
 * can change.
 */
using AlviVik.XAMLUtilities;
using System.Runtime.Serialization;

namespace AdventureTools.Core
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/AdventureTools.Monsters")]
	public class MonsterSpeedDefinition : SimpleAdjustableNumberDefinition<SimpleAdjustableNumber, ICoreGameObject>
	{

		public override double? CalculateOverride(SimpleAdjustableNumber number)
		{
			// Adjustments chosen from AvailableAdjustments still apply on top of this base.
			return 6;
		}

		public override void AttachToOwnerOverride(SimpleAdjustableNumber number)
		{

		}

		public override void DetachFromOwnerOverride(SimpleAdjustableNumber number, ICoreGameObject owner)
		{

		}
	}
}
