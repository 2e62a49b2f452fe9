/*
 * QuestObjective-typed subclass of ReactivePropertyDataContainer, with no members of its own.
 */
using Tools;

namespace Quests
{
    public class QuestObjectiveDataContainer : ReactivePropertyDataContainer<QuestObjective>
    {

    }
}
