/*
 * Serializable record of the last cloud transfer: device identifier, time in seconds, application
 * version and profile version.
 */
using System;

namespace SaveSystem
{
    [Serializable]
    public class CloudSaveDataSerializable
    {
        public CloudSaveTransfertInfo U;
    }

    [Serializable]
    public class CloudSaveTransfertInfo
    {
        public string D;
        public long   T;
        public string V;
        public int P;
    }
}
