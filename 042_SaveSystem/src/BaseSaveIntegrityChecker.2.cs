/*
 * An abstract ScriptableObject whose subclasses check the files of a save directory.
 */
using UnityEngine;

namespace SaveSystem
{
    public abstract class BaseSaveIntegrityChecker : ScriptableObject
    {
        public abstract void CheckIntegrity(string saveDirectory);
    }
}
