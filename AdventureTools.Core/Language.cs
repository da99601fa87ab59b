/*
 * A language data type listed under the CoreData model root.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	[ModelRoot(typeof(CoreData))]
	public class Language : BaseDataObject<CoreData>
	{
	}
}
