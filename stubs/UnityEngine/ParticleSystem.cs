// Stand-in for UnityEngine.ParticleSystem: no particles are drawn; the system keeps whether it plays and its main module's start colour.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		/// <summary>The main module: a view on this system, so that setting its values sets the system's.</summary>
		public MainModule main => new MainModule(this);

		private MinMaxGradient _startColor = new MinMaxGradient(Color.white);

		public void Play() => isPlaying = true;

		public void Stop() => isPlaying = false;

		public struct MainModule
		{
			private readonly ParticleSystem _system;

			internal MainModule(ParticleSystem system) => _system = system;

			public MinMaxGradient startColor
			{
				get => _system._startColor;
				set => _system._startColor = value;
			}
		}

		public struct MinMaxGradient
		{
			public Color color;

			public MinMaxGradient(Color color) => this.color = color;

			public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
		}
	}
}
