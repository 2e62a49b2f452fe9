using UnityEngine;

namespace SaveSystem
{
    /// <summary>
    /// A model pointing at one save slot of the current save storage.
    /// </summary>
    public interface ISaveDirectoryPath
    {
        string SaveDirectoryPath { get; }
    }
}
