/*
 * Power keyword type, registered in CoreData's Keyword list as a model root.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	[ModelRoot( typeof( CoreData ), ListName = "Keyword" )]
	public class PowerKeyword : Keyword
	{
	}
}
