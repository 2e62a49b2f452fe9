using System;
using Tools;

namespace PlayFabHelper
{
    /// <summary>
    /// A list of SerializablePlayFabLeaderboardData
    /// </summary>
    [Serializable]
    public class SerializablePlayFabLeaderboardSavedData
    {
        public SerializablePlayFabLeaderboardData[] E;
    }
    
    /// <summary>
    /// Score value, leaderboard key and if the score has been changed
    /// </summary>
    [Serializable]
    public class SerializablePlayFabLeaderboardData
    {
        /// <summary>
        /// Short field names keep the stored json small.
        /// </summary>
        public string K; //key
        public int S; //score
        public bool D; //dirty
        public override string ToString()
        {
            return JsonFileHelper.Serialize(this, false);
        }
    }
}
