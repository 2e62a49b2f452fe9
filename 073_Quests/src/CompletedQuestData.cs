/*
 * A save record that holds only the key of a completed quest.
 */
namespace Quests
{
    public class CompletedQuestData : QuestSaved
    {
        public CompletedQuestData(string key) : base(key)
        {
        }
    }
}
