using System;

namespace PlayFabHelper
{
    /// <summary>
    /// Data in Json for the display name , refresh time, and dirty
    /// </summary>
    [Serializable]
    public class SerializablePlayFabDisplayNameData
    {
        /// <summary>
        /// N is the name, D the dirty flag and R the last refresh day count.
        /// </summary>
        public string N;
        public bool D;
        public int R;
    }
}
