using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	public interface IHaveLevel : IOwnedObject
	{
		int Level { get; set; }
		/// <summary>
		/// Nullable: some leveled objects carry no experience amount.
		/// </summary>
		int? ExperienceAmount { get; }
	}
}
