// Stand-in for UnityEngine.ParticleSystem: no particles are drawn; the system keeps whether it plays.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isStopped => !isPlaying;

		public void Play() => isPlaying = true;

		public void Stop() => isPlaying = false;
	}
}
