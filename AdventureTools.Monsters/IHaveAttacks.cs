/*
 * Lets an implementing type expose its MonsterAttack entries as an ObservableList.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
    public interface IHaveAttacks
    {
        ObservableList<MonsterAttack> Attacks
        {
            get;
        }
    }
}
