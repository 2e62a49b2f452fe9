/*
 * Checks whether a GameObject can be teleported, and teleports it.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Tools.Interfaces
{
	[Injected]
	public interface ITeleporter
	{
		bool CanBeTeleported(GameObject target);
		void Teleport(GameObject target);
	}
}
