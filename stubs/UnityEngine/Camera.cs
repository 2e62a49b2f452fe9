// Stand-in for UnityEngine.Camera: a component that exists; nothing is rendered or projected (the UI
// stand-in takes every canvas as a screen-space overlay, where no camera is used).
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		/// <summary>The texture the camera would render into; null renders to the screen.</summary>
		public RenderTexture targetTexture { get => _targetTexture; set => _targetTexture = value; }
		[SerializeField] private RenderTexture _targetTexture;
	}
}
