/*
 * Bonus that discards its input: applying, removing and solving all give 0. The None damage type
 * uses it.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	public class ZeroNumberBonus : NumberBonusBase
	{
		public override double AggregateValue(CalculatedNumber owner, double? previousValue)
		{
			return 0;
		}
		public override double DetermineValue(CalculatedNumber owner, double? targetValue, double? inputValue)
		{
			return 0;
		}
		public override double UnaggregateValue(CalculatedNumber owner, double? targetValue)
		{
			return 0;
		}
		protected override char OperatorCharacter => '0';
		protected override string ValueFormatString => "0";
	}
}
