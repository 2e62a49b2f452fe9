// Stand-in for UnityEngine.Transform: the hierarchy (parent, children, sibling order) and local/world
// position, rotation and scale computed for real.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> Children = new List<Transform>();
		private Transform _parent;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get => _parent;
			set => SetParent(value, true);
		}

		public Transform root => _parent == null ? this : _parent.root;
		public int childCount => Children.Count;

		public void SetParent(Transform newParent) => SetParent(newParent, true);

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == _parent)
				return;
			var wasActive = gameObject.activeInHierarchy;
			var position = this.position;
			var rotation = this.rotation;
			var scale = lossyScale;
			// Nothing here stops a transform from being parented to itself or to one of its
			// descendants; Unity refuses such a parent and logs an error.
			_parent?.Children.Remove(this);
			_parent = newParent;
			_parent?.Children.Add(this);
			if (worldPositionStays)
			{
				this.position = position;
				this.rotation = rotation;
				var parentScale = _parent == null ? Vector3.one : _parent.lossyScale;
				localScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
			}
			if (wasActive != gameObject.activeInHierarchy && !gameObject.IsAsset && !gameObject.IsDestroyed)
				Behaviours.OnHierarchyActiveChanged(gameObject, gameObject.activeInHierarchy);
		}

		private static float Div(float a, float b) => b == 0f ? a : a / b;

		public Vector3 lossyScale
		{
			get
			{
				var s = localScale;
				var p = _parent == null ? Vector3.one : _parent.lossyScale;
				return new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
			}
		}

		public Quaternion rotation
		{
			get => _parent == null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}

		public Vector3 position
		{
			get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
			set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}

		public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
		{
			this.position = position;
			this.rotation = rotation;
		}

		public Vector3 eulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value);
		}

		public Vector3 localEulerAngles
		{
			get => localRotation.eulerAngles;
			set => localRotation = Quaternion.Euler(value);
		}

		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformPoint(Vector3 point)
		{
			var local = localRotation * Vector3.Scale(point, localScale) + localPosition;
			return _parent == null ? local : _parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			var inParent = _parent == null ? point : _parent.InverseTransformPoint(point);
			var unrotated = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(Div(unrotated.x, localScale.x), Div(unrotated.y, localScale.y), Div(unrotated.z, localScale.z));
		}

		public void Rotate(Vector3 axis, float angle)
		{
			var length = (float)System.Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
			var half = angle * (float)System.Math.PI / 360f;
			var s = length > 0f ? (float)System.Math.Sin(half) / length : 0f;
			localRotation *= new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)System.Math.Cos(half));
		}

		public Transform GetChild(int index) => Children[index];

		public Transform Find(string path)
		{
			var current = this;
			foreach (var part in path.Split('/'))
			{
				current = current.Children.FirstOrDefault(c => c.name == part);
				if (current == null)
					return null;
			}
			return current;
		}

		public bool IsChildOf(Transform other)
		{
			for (var t = this; t != null; t = t._parent)
				if (t == other)
					return true;
			return false;
		}

		/// <summary>
		/// A transform without a parent always reports sibling index 0 here, and SetSiblingIndex
		/// does nothing for it, whereas Unity orders root objects among the scene's roots.
		/// </summary>
		public int GetSiblingIndex() => _parent == null ? 0 : _parent.Children.IndexOf(this);

		public void SetSiblingIndex(int index)
		{
			if (_parent == null)
				return;
			_parent.Children.Remove(this);
			_parent.Children.Insert(Mathf.Clamp(index, 0, _parent.Children.Count), this);
		}

		public IEnumerator GetEnumerator() => Children.ToList().GetEnumerator();
	}
}
