/*
 * Extends IHaveLevel with read-only access to a type's MonsterComponent powers, its MonsterOrigin
 * reference, its Keyword references and whether it counts as a leader.
 */
using AdventureTools.Core;
using System.Collections.Generic;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
    public interface IHavePowers : IHaveLevel
    {
        ObservableList<MonsterComponent> Powers
        {
            get;
        }

        ObjectReference<MonsterOrigin> Origin
        {
            get;
        }

        IEnumerable<IObjectReference<Keyword>> Keywords
        {
            get;
        }

        bool IsLeader
        {
            get;
        }
    }
}
