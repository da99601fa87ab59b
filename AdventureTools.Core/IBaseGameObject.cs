/*
 * Adds a level, a primary role reference and attack bonuses.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	public interface IBaseGameObject : IHaveLevel, ICoreGameObject
	{
		IObjectReference<PrimaryRole> Role { get; }
		CalculatedNumberCollection AttackBonuses { get; }
	}
}
