/*
 * Abstract ScriptableObject whose subclasses check a save directory's integrity.
 */
using UnityEngine;

namespace SaveSystem
{
	public abstract class BaseSaveIntegrityChecker : ScriptableObject
	{
		public abstract void CheckIntegrity(string saveDirectory);
	}
} // namespace SaveSystem
