using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Tools
{
	/// <summary>
	/// Helpers on engine objects: playing sounds on an AudioSource, listing a transform's children, naming an
	/// object by its hierarchy, colours with another alpha, vectors, pointer positions inside a rect, submit events.
	/// </summary>
	public static class UnityExtensions
	{
		#region public methods

		/// <summary>
		/// Plays the game sound on the source (loading it first if needed). A null sound plays nothing.
		/// </summary>
		public static void PlayGameSound(this AudioSource audioSource, GameSound gameSound, bool clearQueue = true)
		{
			if (gameSound == null)
				return;
			gameSound.PlayAudio(audioSource, clearQueue);
		}

		/// <summary>
		/// Plays the clip as a one-shot scaled by volume, when the source and the clip exist and the source is
		/// active and enabled (Unity refuses to play on a disabled source). With stopCurrent, what the source
		/// plays is stopped first; otherwise the clip plays over it. The source's own clip and volume are left as they are.
		/// </summary>
		public static void PlayIfPossible(this AudioSource audioSource, AudioClip clip, float volume = 1f, bool stopCurrent = true)
		{
			if (audioSource == null || clip == null || !audioSource.isActiveAndEnabled)
				return;
			if (stopCurrent)
				audioSource.Stop();
			audioSource.PlayOneShot(clip, volume);
		}

		/// <summary>
		/// The direct children, in sibling order, copied so that reordering them does not disturb the result.
		/// </summary>
		public static Transform[] GetChildren(this Transform transform)
		{
			var children = new Transform[transform.childCount];
			for (int i = 0; i < children.Length; i++)
			{
				children[i] = transform.GetChild(i);
			}
			return children;
		}

		/// <summary>
		/// The direct children of the object's transform, in sibling order.
		/// </summary>
		public static Transform[] GetChildren(this GameObject gameObject)
			=> gameObject.transform.GetChildren();

		/// <summary>
		/// The same colour with the given alpha.
		/// </summary>
		public static Color32 ChangeAlpha(this Color32 color, byte alpha)
			=> new Color32(color.r, color.g, color.b, alpha);

		/// <summary>
		/// Sends a submit event to the object's ISubmitHandler components, as the Submit input does to the
		/// selected object.
		/// </summary>
		public static void TriggerSubmit(this GameObject gameObject)
			=> ExecuteEvents.Execute(gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);

		/// <summary>
		/// The object's path from its root, "Root/Parent/Child", to find it in a scene.
		/// </summary>
		public static string GetHierarchyName(this GameObject gameObject)
		{
			var names = new List<string>();
			for (var current = gameObject.transform; current != null; current = current.parent)
			{
				names.Insert(0, current.name);
			}
			return string.Join("/", names);
		}

		/// <summary>
		/// The same colour with the given alpha.
		/// </summary>
		public static Color ChangeAlpha(this Color color, float alpha)
		{
			return new Color(color.r, color.g, color.b, alpha);
		}

		/// <summary>
		/// A copy of the colour with the given alpha; the colour itself is left as it is.
		/// </summary>
		public static Color CopyWithDifferentAlpha(this Color color, float alpha)
		{
			return color.ChangeAlpha(alpha);
		}

		/// <summary>
		/// x and y; z is dropped.
		/// </summary>
		public static Vector2 ToVector2(this Vector3 vector)
		{
			return new Vector2(vector.x, vector.y);
		}

		public static float DistanceTo(this Vector2 from, Vector2 to) => Vector2.Distance(from, to);

		/// <summary>
		/// The vector turned a quarter left: (x, y) gives (-y, x).
		/// </summary>
		public static Vector2 GetOrthogonal(this Vector2 vector) => new Vector2(-vector.y, vector.x);

		/// <summary>
		/// The width of what an orthographic camera sees, in world units.
		/// </summary>
		public static float GetWidth(this Camera camera)
		{
			return camera.GetHeight() * camera.aspect;
		}

		/// <summary>
		/// The height of what an orthographic camera sees, in world units: twice its size.
		/// </summary>
		public static float GetHeight(this Camera camera)
		{
			return camera.orthographicSize * 2f;
		}

		/// <summary>
		/// True when the world point is within the camera's view on x and y, edges included.
		/// </summary>
		public static bool IsInViewPort(this Camera camera, Vector3 worldPosition)
		{
			var point = camera.WorldToViewportPoint(worldPosition);
			return point.x >= 0f && point.x <= 1f && point.y >= 0f && point.y <= 1f;
		}

		/// <summary>
		/// True when the screen point falls inside the rect (screen-space overlay canvas: no camera).
		/// </summary>
		public static bool IsScreenPointInside(this RectTransform rectTransform, Vector2 screenPoint)
		{
			return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, screenPoint, null);
		}

		/// <summary>
		/// The screen point of the rect's pivot (screen-space overlay canvas: world space is screen space).
		/// </summary>
		public static Vector2 GetScreenPosition(this RectTransform rectTransform)
		{
			return rectTransform.position;
		}

		/// <summary>
		/// Where the pointer is inside the rect: in the rect's local space (from its pivot), or with relative
		/// 0..1 on each axis from the bottom-left corner, clamped to the rect.
		/// </summary>
		public static Vector2 GetLocalPosition(this RectTransform rectTransform, PointerEventData eventData, bool relative)
		{
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out var localPoint);
			if (!relative)
			{
				return localPoint;
			}
			var rect = rectTransform.rect;
			return new Vector2(Mathf.InverseLerp(rect.xMin, rect.xMax, localPoint.x), Mathf.InverseLerp(rect.yMin, rect.yMax, localPoint.y));
		}

		/// <summary>
		/// The rect's centre in world space, whatever its pivot: the middle of its world corners.
		/// </summary>
		public static Vector2 GetRealCenterWorldPosition(this RectTransform rectTransform)
		{
			var corners = new Vector3[4];
			rectTransform.GetWorldCorners(corners);
			return (corners[0] + corners[2]) / 2f;
		}

		/// <summary>
		/// The rect's width and height in world space (its scale applied).
		/// </summary>
		public static (float width, float height) GetWidthAndHeightInWorldUnits(this RectTransform rectTransform)
		{
			var corners = new Vector3[4];
			rectTransform.GetWorldCorners(corners);
			return (Vector3.Distance(corners[1], corners[2]), Vector3.Distance(corners[0], corners[1]));
		}

		/// <summary>
		/// True when this rect's top edge is higher on screen than the other's, or at the same height and
		/// its left edge is further left: the reading order of a screen.
		/// </summary>
		public static bool IsMoreTopLeft(this RectTransform rectTransform, RectTransform other)
		{
			var corners = new Vector3[4];
			var otherCorners = new Vector3[4];
			rectTransform.GetWorldCorners(corners);
			other.GetWorldCorners(otherCorners);
			// Corner 1 is the top-left one.
			if (!corners[1].y.IsAlmostEqualTo(otherCorners[1].y))
			{
				return corners[1].y > otherCorners[1].y;
			}
			return corners[1].x < otherCorners[1].x;
		}

		#endregion

		public static void DestroyAllChildren(this GameObject gameObject)
		{
			foreach (var child in gameObject.transform.GetChildren())
				Object.Destroy(child.gameObject);
		}

		public static Vector2 Center(this Rect rect) => rect.center;

		public static Vector2 PickRandomPoint(this Rect rect) =>
			new Vector2(Random.Range(rect.xMin, rect.xMax), Random.Range(rect.yMin, rect.yMax));

		public static Vector2 GetRandomLocalPositionInside(this RectTransform rectTransform) => rectTransform.rect.PickRandomPoint();

		/// <summary>
		/// Moves the left edge to the given distance from the anchors, the right edge staying.
		/// </summary>
		public static void SetLeft(this RectTransform rectTransform, float left) =>
			rectTransform.offsetMin = new Vector2(left, rectTransform.offsetMin.y);
	}
}
