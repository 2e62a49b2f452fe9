// Stand-in for UnityEngine.Physics2D's queries and RaycastHit2D: rays and circles tested against the
// active, enabled 2D colliders where their transforms put them (box and circle shapes); a ray with no
// direction hits the colliders holding its origin, as Unity's point cast does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public RaycastHit2D(Collider2D collider, Vector2 point, float distance)
		{
			this.collider = collider;
			this.point = point;
			this.distance = distance;
		}

		public Collider2D collider { get; }
		public Vector2 point { get; }
		public float distance { get; }
	}

	public static class Physics2D
	{
		public const int AllLayers = -1;

		/// <summary>
		/// Here layerMask defaults to every layer, so the Ignore Raycast layer is hit too. Unity's
		/// RaycastAll, OverlapCircleAll and OverlapBoxAll default to DefaultRaycastLayers, which
		/// leaves that layer out, and they also take minDepth and maxDepth limits that this stub
		/// lacks.
		/// </summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
		{
			var hits = new List<RaycastHit2D>();
			var length = direction.magnitude;
			var dir = length > 0f ? direction / length : Vector2.zero;
			foreach (var collider in Colliders(layerMask))
			{
				float? t = length > 0f ? Enter(collider, origin, dir) : Contains(collider, origin) ? 0f : (float?)null;
				if (t.HasValue && t.Value <= distance)
					hits.Add(new RaycastHit2D(collider, origin + dir * t.Value, t.Value));
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = AllLayers)
			=> Colliders(layerMask).Where(c => Vector2.Distance(c.ClosestPoint(point), point) <= radius).ToArray();

		/// <summary>The colliders overlapping the box (angle 0 only: the box is axis-aligned).</summary>
		public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = AllLayers)
		{
			var half = new Vector2(Math.Abs(size.x) / 2f, Math.Abs(size.y) / 2f);
			return Colliders(layerMask).Where(c =>
			{
				var center = c.Center;
				if (c.Radius >= 0f)
				{
					var nearest = new Vector2(Math.Max(point.x - half.x, Math.Min(center.x, point.x + half.x)), Math.Max(point.y - half.y, Math.Min(center.y, point.y + half.y)));
					return Vector2.Distance(nearest, new Vector2(center.x, center.y)) <= c.Radius;
				}
				var h = c.HalfExtents;
				return Math.Abs(center.x - point.x) < h.x + half.x && Math.Abs(center.y - point.y) < h.y + half.y;
			}).ToArray();
		}

		private static IEnumerable<Collider2D> Colliders(int layerMask)
			=> Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);

		private static bool Contains(Collider2D collider, Vector2 point) => collider.ClosestPoint(point) == point;

		/// <summary>How far along the ray (unit dir) it enters the shape; 0 from inside; null when it misses.</summary>
		private static float? Enter(Collider2D collider, Vector2 origin, Vector2 dir)
		{
			if (Contains(collider, origin))
				return 0f;
			var c = collider.Center;
			if (collider.Radius >= 0f)
			{
				var ox = origin.x - c.x;
				var oy = origin.y - c.y;
				var b = ox * dir.x + oy * dir.y;
				var disc = b * b - (ox * ox + oy * oy - collider.Radius * collider.Radius);
				if (disc < 0f)
					return null;
				var t = -b - (float)Math.Sqrt(disc);
				return t >= 0f ? t : (float?)null;
			}
			var h = collider.HalfExtents;
			float near = 0f, far = float.PositiveInfinity;
			if (!Slab(origin.x, dir.x, c.x - h.x, c.x + h.x, ref near, ref far) || !Slab(origin.y, dir.y, c.y - h.y, c.y + h.y, ref near, ref far))
				return null;
			return near;
		}

		private static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
		{
			if (d == 0f)
				return o >= min && o <= max;
			var t1 = (min - o) / d;
			var t2 = (max - o) / d;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}
}
