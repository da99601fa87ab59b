/*
 * Declares no members of its own; everything comes from BaseDataObject.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	[ModelRoot(typeof(CoreData))]
	public class Speed : BaseDataObject
	{
	}
}
