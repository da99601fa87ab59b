/*
 * Exposes the set of bonus adjustments a number definition allows.
 */
namespace AdventureTools.Core
{
	public interface ISimpleAdjustableNumberDefinition
	{
		NumberBonusBase[] AvailableAdjustments { get; }
	}
}
