/*
 * Narrows the generic object-reference view to PrimaryRole types. The second constructor casts the
 * passed reference to ObjectReference<TObjectType, PrimaryRole>, so any other implementation
 * throws.
 */
using System.Windows.Controls;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core.ViewModel
{
    public class PrimaryRoleView<TObjectType> : ObjectReferenceView<TObjectType,PrimaryRole, ObjectReference<TObjectType, PrimaryRole>> where TObjectType : PrimaryRole
    {
        public PrimaryRoleView()
            :this(null, null)
        {
        }

        public PrimaryRoleView(string name, IObjectReference<PrimaryRole> model) : base(name, (ObjectReference<TObjectType, PrimaryRole>)model)
        { }
    }
}
