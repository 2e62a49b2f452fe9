/*
 * Quest-typed subclass of ReactivePropertyDataContainer, with no members of its own.
 */
using Tools;

namespace Quests
{
    public class QuestDataContainer : ReactivePropertyDataContainer<Quest>
    {

    }
}
