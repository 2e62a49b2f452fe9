// Stand-in for Coffee.UIExtensions.UIParticle (the UIParticle package, outside code no registry serves): the
// component that shows the particle systems under it inside a UI canvas. Nothing is drawn; Play plays those
// particle systems.
using System.Collections.Generic;
using UnityEngine;

namespace Coffee.UIExtensions
{
	public class UIParticle : MonoBehaviour
	{
		/// <summary>The particle systems shown: this object's and its children's, inactive ones included, in hierarchy order.</summary>
		public List<ParticleSystem> particles => new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>(true));

		/// <summary>Plays every particle system on this object and its children, inactive ones included.</summary>
		public void Play()
		{
			foreach (var particleSystem in GetComponentsInChildren<ParticleSystem>(true))
			{
				particleSystem.Play();
			}
		}
	}
}
