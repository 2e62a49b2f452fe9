/*
 * Exposes a target GameObject and a method to set it.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Tools.Interfaces
{
	[Injected]
	public interface ITargetSetter
	{
		GameObject Target { get; }

		void SetTarget(GameObject target);
	}
}
