// Stand-in for UnityEngine.GameObject: name, tag, layer, active state, components and the Transform
// hierarchy. AddComponent on an active object runs Awake then OnEnable; SetActive runs OnEnable/OnDisable
// down the hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Every GameObject created joins a static list that the Find functions search, and its
	/// component list starts with the Transform. AddComponent fills serialized defaults and adds
	/// required components, each woken first, then wakes the new one, but only on a live object;
	/// SetActive sends nothing for a prefab asset.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> All = new List<GameObject>();
		internal readonly List<Component> Components = new List<Component>();
		private bool _activeSelf = true;
		private bool _keptOnLoad;
		private bool _isAsset;
		private readonly string _sceneName = SceneManagement.SceneManager.OpeningSceneName;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (var type in components)
				AddComponent(type);
		}

		internal GameObject(string name, bool withTransform, Type transformType = null)
		{
			this.name = name;
			All.Add(this);
			var t = (Transform)Activator.CreateInstance(transformType ?? typeof(Transform));
			t.Attach(this);
			Components.Add(t);
		}

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform => (Transform)Components[0];
		public GameObject gameObject => this;
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public SceneManagement.Scene scene => new SceneManagement.Scene(KeptOnLoad ? "DontDestroyOnLoad" : transform.root.gameObject._sceneName);

		internal bool KeptOnLoad
		{
			get => transform.parent != null ? transform.root.gameObject._keptOnLoad : _keptOnLoad;
			set => _keptOnLoad = value;
		}

		public bool CompareTag(string tag) => this.tag == tag;

		internal void SetActiveSilently(bool value) => _activeSelf = value;

		/// <summary>A prefab asset: never woken, found or unloaded with the scene; Instantiate copies it into the scene.</summary>
		internal bool IsAsset
		{
			get => transform.parent != null ? transform.root.gameObject._isAsset : _isAsset;
			set => _isAsset = value;
		}

		internal bool IsLive => !IsDestroyed && !IsAsset && activeInHierarchy;

		/// <summary>
		/// Unlike Unity, which logs an error when no component has the method, this stays silent.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (var component in Components.ToArray())
				if (value == null)
					Messages.Send(component, methodName);
				else
					Messages.Send(component, methodName, value);
		}

		public void SetActive(bool value)
		{
			if (value == _activeSelf)
				return;
			var wasActive = activeInHierarchy;
			_activeSelf = value;
			if (wasActive != activeInHierarchy && !IsAsset)
				Behaviours.OnHierarchyActiveChanged(this, activeInHierarchy);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		/// <summary>
		/// Unlike Unity, which refuses a second copy of a [DisallowMultipleComponent] type, this
		/// adds one.
		/// </summary>
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
				return ReplaceTransform(type);
			var component = (Component)Activator.CreateInstance(type);
			component.Attach(this);
			ObjectCopier.FillSerializedDefaults(component);
			Components.Add(component);
			foreach (var required in RequireComponent.Of(type))
				if (!required.IsAbstract && GetComponent(required) == null)
					AddComponent(required);
			if (IsLive)
				Behaviours.Wake(component);
			return component;
		}

		private Transform ReplaceTransform(Type type)
		{
			var old = transform;
			if (type.IsInstanceOfType(old))
				return old;
			var t = (Transform)Activator.CreateInstance(type);
			t.Attach(this);
			t.localPosition = old.localPosition;
			t.localRotation = old.localRotation;
			t.localScale = old.localScale;
			Components[0] = t;
			var parent = old.parent;
			old.SetParent(null, false);
			t.SetParent(parent, false);
			foreach (var child in old.Children.ToArray())
				child.SetParent(t, false);
			old.IsDestroyed = true;
			return t;
		}

		public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();

		public Component GetComponent(Type type) => (Component)GetComponents(type).FirstOrDefault();

		public bool TryGetComponent<T>(out T component)
		{
			component = GetComponent<T>();
			return component != null;
		}

		public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();

		internal IEnumerable<object> GetComponents(Type type)
			=> Components.Where(c => !c.IsDestroyed && type.IsInstanceOfType(c));

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
			=> SelfAndDescendants().Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToArray();

		public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

		public T GetComponentInParent<T>(bool includeInactive)
		{
			for (var t = transform; t != null; t = t.parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy)
					continue;
				var found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default;
		}

		internal IEnumerable<GameObject> SelfAndDescendants()
		{
			yield return this;
			foreach (var child in transform.Children.ToArray())
				foreach (var go in child.gameObject.SelfAndDescendants())
					yield return go;
		}

		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

		/// <summary>
		/// An undefined tag gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
			=> All.Where(go => go.IsLive && go.tag == tag).ToArray();

		internal override void DestroyNow()
		{
			if (IsDestroyed)
				return;
			Behaviours.Teardown(this);
			foreach (var child in transform.Children.ToArray())
				child.gameObject.DestroyNow();
			IsDestroyed = true;
			transform.SetParent(null, true);
			foreach (var component in Components)
				component.IsDestroyed = true;
			All.Remove(this);
		}
	}
}
