/*
 * Keyword data type; MonsterKeyword subclasses it and is stored under the list name Keyword.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	[ModelRoot(typeof(CoreData))]
	public class Keyword : BaseDataObject
    {
    }

    [ModelRoot(typeof(CoreData), ListName = "Keyword")]
    public class MonsterKeyword : Keyword
    {
    }
}
