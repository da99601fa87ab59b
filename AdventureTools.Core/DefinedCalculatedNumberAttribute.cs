/*
 * Resolves a calculated-number definition by DefinitionName, or by the declaring property's name
 * when DefinitionName is null. It creates values through that definition.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	public class DefinedCalculatedNumberAttribute : BaseEnsureValueAttribute
	{
		public string DefinitionName { get; set; }
		public CalculatedNumberDefinition Definition { get; set; }

		protected override void PopulateData()
		{
			Definition = ModelRoots<CoreData>.Instance.CalculatedNumberDefinitions.FindByID(DefinitionName ?? DeclaringPropertyName);
			if (Definition != null)
			{
				// Base population runs only once a definition is found.
				base.PopulateData();
			}
		}

		protected override object CreateValue(object owner)
		{
			return Definition.CreateNew();
		}
	}
}
