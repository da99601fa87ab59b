/*
 * Supplies no base value: CalculateOverride returns null for every number.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	public class DefaultCalculatedNumberDefinition : CalculatedNumberDefinition<CalculatedNumber, IOwnedObject>
	{
		public override double? CalculateOverride(CalculatedNumber number)
		{
			return null;
		}
	}
}
