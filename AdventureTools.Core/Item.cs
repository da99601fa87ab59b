/*
 * An empty data-contract item type, listed under the CoreData model root.
 */
using System.Runtime.Serialization;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	[ModelRoot(typeof(CoreData))]
	[DataContract]
	public class Item : BaseDataObject<CoreData>
	{
	}
}
