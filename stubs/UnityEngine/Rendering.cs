// Stand-in for UnityEngine's textures, sprites, renderers, meshes and gradients: no drawing; textures
// hold their pixels in memory (GetPixel, SetPixels, Blit and ReadPixels compute for real), renderers
// hold what they show, a gradient evaluates its keys.
using System;

namespace UnityEngine
{
	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public class Texture : Object
	{
		protected Color[] Pixels;

		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

		protected Texture(int width, int height)
		{
			this.width = width;
			this.height = height;
			Pixels = new Color[width * height];
		}

		public Color GetPixel(int x, int y)
		{
			if (width == 0 || height == 0)
				return new Color(0f, 0f, 0f, 0f);
			// Coordinates always wrap here. For example, x = -1 on a 4-wide texture gives ((-1 %
			// 4) + 4) % 4 = 3. Unity repeats only under the Repeat wrap mode and clamps under
			// Clamp.
			x = ((x % width) + width) % width;
			y = ((y % height) + height) % height;
			return Pixels[y * width + x];
		}

		public Color GetPixelBilinear(float u, float v)
		{
			var x = u * width - 0.5f;
			var y = v * height - 0.5f;
			var x0 = (int)Math.Floor(x);
			var y0 = (int)Math.Floor(y);
			float fx = x - x0, fy = y - y0;
			var bottom = Mix(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			var top = Mix(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Mix(bottom, top, fy);
		}

		internal static Color Mix(Color a, Color b, float t)
			=> new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		/// <summary>
		/// The format is only recorded and mipChain is ignored. Pixels keep full float colour and
		/// alpha whatever the format, whereas in Unity RGB24 has no alpha and each channel has 8
		/// bits.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
			=> format = textureFormat;

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
				Pixels[y * width + x] = color;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != Pixels.Length)
				throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the size of the texture.");
			Array.Copy(colors, Pixels, colors.Length);
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
			var from = RenderTexture.active;
			if (from == null)
				return;
			for (var y = 0; y < (int)source.height; y++)
				for (var x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y;
					if (sx < from.width && sy < from.height)
						SetPixel(destX + x, destY + y, from.GetPixel(sx, sy));
				}
		}

		/// <summary>
		/// This is empty, and Blit reads pixels that were set right away. In Unity, Blit sees them
		/// only after Apply uploads them.
		/// </summary>
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth) : base(width, height) { }

		public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);

		/// <summary>
		/// Unity's ReleaseTemporary hands the texture back to a pool that GetTemporary reuses. This
		/// stub marks it destroyed, and GetTemporary always builds a new one.
		/// </summary>
		public static void ReleaseTemporary(RenderTexture temp) => temp.IsDestroyed = true;

		internal void Fill(Func<float, float, Color> sample)
		{
			for (var y = 0; y < height; y++)
				for (var x = 0; x < width; x++)
					Pixels[y * width + x] = sample((x + 0.5f) / width, (y + 0.5f) / height);
		}
	}

	public static class Graphics
	{
		/// <summary>
		/// Unlike Unity's Blit, this leaves RenderTexture.active unchanged instead of making dest
		/// the active target.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest)
			=> dest.Fill((u, v) => source.filterMode == FilterMode.Point
				? source.GetPixel((int)(u * source.width), (int)(v * source.height))
				: source.GetPixelBilinear(u, v));
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		/// <summary>In pixels from the rect's bottom left (Create takes it normalized, 0..1).</summary>
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
			=> new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
	}

	public class Renderer : Component
	{
		[SerializeField] private bool _enabled = true;
		public bool enabled { get => _enabled; set => _enabled = value; }
		[SerializeField] private Material _material;
		public Material material { get => _material; set => _material = value; }
		[SerializeField] private int _sortingLayerID;
		public int sortingLayerID { get => _sortingLayerID; set => _sortingLayerID = value; }
		[SerializeField] private int _sortingOrder;
		public int sortingOrder { get => _sortingOrder; set => _sortingOrder = value; }
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] private Sprite _sprite;
		public Sprite sprite { get => _sprite; set => _sprite = value; }
		[SerializeField] private Color _color = new Color(1f, 1f, 1f, 1f);
		public Color color { get => _color; set => _color = value; }
		[SerializeField] private bool _flipX;
		public bool flipX { get => _flipX; set => _flipX = value; }
		[SerializeField] private bool _flipY;
		public bool flipY { get => _flipY; set => _flipY = value; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public int[] triangles { get; set; } = new int[0];
	}

	public class MeshFilter : Component
	{
		[SerializeField] private Mesh _mesh;
		public Mesh mesh { get => _mesh; set => _mesh = value; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	[Serializable]
	public class Gradient
	{
		[SerializeField] private GradientColorKey[] _colorKeys = { new GradientColorKey(new Color(1f, 1f, 1f, 1f), 0f), new GradientColorKey(new Color(1f, 1f, 1f, 1f), 1f) };
		[SerializeField] private GradientAlphaKey[] _alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			_colorKeys = (GradientColorKey[])colorKeys.Clone();
			_alphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
			Array.Sort(_colorKeys, (a, b) => a.time.CompareTo(b.time));
			Array.Sort(_alphaKeys, (a, b) => a.time.CompareTo(b.time));
		}

		public Color Evaluate(float time)
		{
			var c = Blend(_colorKeys, k => k.time, k => k.color, time, Texture.Mix);
			var a = Blend(_alphaKeys, k => k.time, k => k.alpha, time, (x, y, t) => x + (y - x) * t);
			return new Color(c.r, c.g, c.b, a);
		}

		private static TValue Blend<TKey, TValue>(TKey[] keys, Func<TKey, float> timeOf, Func<TKey, TValue> valueOf, float time, Func<TValue, TValue, float, TValue> lerp)
		{
			if (keys.Length == 0)
				return default;
			if (time <= timeOf(keys[0]))
				return valueOf(keys[0]);
			for (var i = 1; i < keys.Length; i++)
				if (time <= timeOf(keys[i]))
				{
					var span = timeOf(keys[i]) - timeOf(keys[i - 1]);
					var t = span <= 0f ? 1f : (time - timeOf(keys[i - 1])) / span;
					return lerp(valueOf(keys[i - 1]), valueOf(keys[i]), t);
				}
			return valueOf(keys[keys.Length - 1]);
		}
	}
}
