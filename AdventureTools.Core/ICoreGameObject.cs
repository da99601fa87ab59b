/*
 * Core game objects are owned, named, and cite a source book.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	public interface ICoreGameObject : IOwnedObject, INamedObject
	{
		ObjectReference<SourceBook> SourceBook { get; set; }
	}
}
