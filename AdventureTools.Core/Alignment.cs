/*
 * An empty data object whose model root is the CoreData type.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
    [ModelRoot(typeof(CoreData))]
    public class Alignment : BaseDataObject<CoreData>
    {
    }
}
