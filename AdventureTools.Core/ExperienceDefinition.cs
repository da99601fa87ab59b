/*
 * Reads experience from the experience table by owner level and group role. The role is Standard
 * unless a subclass overrides GetGroupRole.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	public class ExperienceDefinition<TOwnerType> : CalculatedNumberDefinition<CalculatedNumber, TOwnerType>
		where TOwnerType : class, IHaveLevel
	{
		public override double? CalculateOverride(CalculatedNumber number)
		{
			var owner = GetOwner(number);
			var result = ModelRoots<CoreData>.Instance.ExperienceTable.LookupValue(owner.Level, GetGroupRole(number, owner));

			// A missing table entry gives no value rather than 0.
			if (result == null)
			{
				return null;
			}
			else
			{
				return result.GetValueOrDefault();
			}
		}
		protected virtual string GetGroupRole(CalculatedNumber number, TOwnerType owner)
		{
			return GroupRole.Standard;
		}
	}
}
