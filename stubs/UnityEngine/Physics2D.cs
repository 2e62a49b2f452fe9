// Stand-in for UnityEngine's 2D physics components: no simulation; a Rigidbody2D holds its velocity,
// colliders hold their shape and IsTouching tests the shapes' overlap where the transforms put them.
// Trigger and collision messages are sent by whoever plays the engine's part.
using System;

namespace UnityEngine
{
	public enum RigidbodyType2D
	{
		Dynamic,
		Kinematic,
		Static
	}

	public class Rigidbody2D : Component
	{
		[SerializeField] private Vector2 _velocity;
		public Vector2 linearVelocity { get => _velocity; set => _velocity = value; }
		[SerializeField] private RigidbodyType2D _bodyType;
		public RigidbodyType2D bodyType { get => _bodyType; set => _bodyType = value; }
		[SerializeField] private bool _simulated = true;
		public bool simulated { get => _simulated; set => _simulated = value; }
		// The body sits where its transform is; with no simulation step a move lands at once.
		public Vector2 position { get => transform.position; set => transform.position = value; }
		public void MovePosition(Vector2 position) => this.position = position;
	}

	public class Collider2D : Behaviour
	{
		[SerializeField] private bool _isTrigger;
		public bool isTrigger { get => _isTrigger; set => _isTrigger = value; }
		[SerializeField] private Vector2 _offset;
		public Vector2 offset { get => _offset; set => _offset = value; }

		internal (float x, float y) Center
		{
			get
			{
				var p = transform.position;
				var s = transform.lossyScale;
				return (p.x + offset.x * s.x, p.y + offset.y * s.y);
			}
		}

		internal virtual (float x, float y) HalfExtents => (0f, 0f);
		internal virtual float Radius => -1f;

		/// <summary>The box around the shape, where the transform puts it (z: the transform's).</summary>
		public Bounds bounds
		{
			get
			{
				var c = Center;
				var h = Radius >= 0f ? (Radius, Radius) : HalfExtents;
				return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(h.Item1 * 2f, h.Item2 * 2f, 0f));
			}
		}

		/// <summary>The point of the shape nearest to position; position itself when it lies inside.</summary>
		public Vector2 ClosestPoint(Vector2 position)
		{
			var c = Center;
			if (Radius >= 0f)
			{
				var d = Distance(position.x - c.x, position.y - c.y);
				if (d <= Radius)
					return position;
				return new Vector2(c.x + (position.x - c.x) * Radius / d, c.y + (position.y - c.y) * Radius / d);
			}
			var h = HalfExtents;
			return new Vector2(Math.Max(c.x - h.x, Math.Min(position.x, c.x + h.x)), Math.Max(c.y - h.y, Math.Min(position.y, c.y + h.y)));
		}

		public bool IsTouching(Collider2D collider)
		{
			if (collider == null || !isActiveAndEnabled || !collider.isActiveAndEnabled)
				return false;
			var a = Center;
			var b = collider.Center;
			if (Radius >= 0f && collider.Radius >= 0f)
				return Distance(a.x - b.x, a.y - b.y) <= Radius + collider.Radius;
			if (Radius >= 0f || collider.Radius >= 0f)
			{
				var circle = Radius >= 0f ? this : collider;
				var box = circle == this ? collider : this;
				var c = circle.Center;
				var bc = box.Center;
				var h = box.HalfExtents;
				var nx = Math.Max(bc.x - h.x, Math.Min(c.x, bc.x + h.x));
				var ny = Math.Max(bc.y - h.y, Math.Min(c.y, bc.y + h.y));
				return Distance(c.x - nx, c.y - ny) <= circle.Radius;
			}
			var ha = HalfExtents;
			var hb = collider.HalfExtents;
			return Math.Abs(a.x - b.x) <= ha.x + hb.x && Math.Abs(a.y - b.y) <= ha.y + hb.y;
		}

		private static float Distance(float x, float y) => (float)Math.Sqrt(x * x + y * y);
	}

	public class BoxCollider2D : Collider2D
	{
		[SerializeField] private Vector2 _size = new Vector2(1f, 1f);
		public Vector2 size { get => _size; set => _size = value; }

		internal override (float x, float y) HalfExtents
		{
			get
			{
				var s = transform.lossyScale;
				return (Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
			}
		}
	}

	public struct ContactPoint2D
	{
		public ContactPoint2D(Vector2 point) => this.point = point;
		public Vector2 point { get; }
	}

	/// <summary>What OnCollisionEnter2D gets: the other collider and the contact points, given by whoever sends it.</summary>
	public class Collision2D
	{
		public Collision2D(Collider2D collider, params ContactPoint2D[] contacts)
		{
			this.collider = collider;
			this.contacts = contacts;
		}

		public Collider2D collider { get; }
		public ContactPoint2D[] contacts { get; }
	}

	public class CircleCollider2D : Collider2D
	{
		[SerializeField] private float _radius = 0.5f;
		public float radius { get => _radius; set => _radius = value; }

		internal override float Radius
		{
			get
			{
				var s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			}
		}
	}
}
