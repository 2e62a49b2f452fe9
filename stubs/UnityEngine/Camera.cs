// Stand-in for UnityEngine.Camera: nothing is rendered (the UI stand-in takes every canvas as a
// screen-space overlay, where no camera is used). An orthographic camera keeps its size and aspect
// and projects world points to its viewport from where its transform puts it; the render target is kept.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		[SerializeField] private float _orthographicSize = 5f;
		public float orthographicSize { get => _orthographicSize; set => _orthographicSize = value; }

		private float? _aspect;
		/// <summary>Width over height: the screen's unless set.</summary>
		public float aspect { get => _aspect ?? (float)Screen.width / Screen.height; set => _aspect = value; }

		/// <summary>(0, 0) at the bottom left of the view, (1, 1) at the top right; z is the distance in front.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var center = transform.position;
			var halfHeight = orthographicSize;
			var halfWidth = orthographicSize * aspect;
			return new Vector3(
				(position.x - center.x) / (2f * halfWidth) + 0.5f,
				(position.y - center.y) / (2f * halfHeight) + 0.5f,
				position.z - center.z);
		}

		/// <summary>The texture the camera would render into; null renders to the screen.</summary>
		public RenderTexture targetTexture { get => _targetTexture; set => _targetTexture = value; }
		[SerializeField] private RenderTexture _targetTexture;
	}
}
