using System;

namespace PlayFabHelper
{
    /// <summary>
    /// Data in Json for PlayFab credentials
    /// </summary>
    [Serializable]
    public class SerializablePlayFabCredentialData
    {
        /// <summary>
        /// C holds the custom id, E the email and P the password, the last two possibly encrypted.
        /// </summary>
        public string C;
        public string E;
        public string P;
    }
}
