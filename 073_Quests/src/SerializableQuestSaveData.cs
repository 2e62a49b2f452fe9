using System;

namespace Quests
{
    [Serializable]
    public class SerializableQuestSaveData
    {
        /// <summary>
        /// Field names are the serialized keys; renaming one stops existing saves from loading into
        /// it.
        /// </summary>
        public SerializableRunningQuestData[] R;
        // R as running quests
        
        public string[] C;
        // C as for completed quests
    }
    
    [Serializable]
    public class SerializableRunningQuestData
    {
        public string K;
        // K as Key
        
        public string[] O;
        //  O as the completed objectives keys
    }
}
