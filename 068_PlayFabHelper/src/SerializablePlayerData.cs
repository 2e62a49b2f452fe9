/*
 * Array form of the player-data dictionary. Each element holds key K, value V, dirty flag D and
 * the stored time in seconds S.
 */
using System;

namespace PlayFabHelper {
    // just for serialization, can't support Dictionary
    [Serializable]
    public class SerializablePlayerData {
        public SerializablePlayerDataElement[] Data;
    }

    [Serializable]
    public class SerializablePlayerDataElement {
        public bool D;
        public long S;
        public string K;
        public string V;
    }
}
