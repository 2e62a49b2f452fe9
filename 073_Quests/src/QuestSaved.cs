/*
 * Abstract base holding a string key, comparable against a Quest's key.
 */
namespace Quests
{
    public abstract class QuestSaved
    {
        public readonly string Key;

        public QuestSaved(string key) {
            Key = key;
        }

        public bool Equals(Quest quest) => Key == quest.Key;
    }
}
