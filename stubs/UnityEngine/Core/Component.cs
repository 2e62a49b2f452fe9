// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: a component belongs to one GameObject;
// a Behaviour can be enabled and disabled (OnEnable/OnDisable); a MonoBehaviour runs coroutines and
// Invoke calls on the player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A component forwards tag, name and every lookup to its GameObject; the player loop sets
	/// Awoken and Started, and enabling or disabling a woken Behaviour on an active object sends
	/// OnEnable or OnDisable at once.
	/// </summary>
	public class Component : Object
	{
		private GameObject _gameObject;
		internal bool Awoken;
		internal bool Started;

		internal void Attach(GameObject go) => _gameObject = go;

		public GameObject gameObject => _gameObject;
		public Transform transform => _gameObject.transform;

		public string tag
		{
			get => _gameObject.tag;
			set => _gameObject.tag = value;
		}

		public new string name
		{
			get => _gameObject.name;
			set => _gameObject.name = value;
		}

		public bool CompareTag(string tag) => _gameObject.CompareTag(tag);
		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => _gameObject.GetComponent(type);
		public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
		public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();

		internal override void DestroyNow()
		{
			if (IsDestroyed)
				return;
			// Unlike Unity, which refuses to destroy a Transform and logs an error, this destroys
			// the whole GameObject.
			if (this is Transform)
			{
				_gameObject.DestroyNow();
				return;
			}
			Behaviours.Teardown(this);
			IsDestroyed = true;
			_gameObject.Components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				if (!IsDestroyed && gameObject.activeInHierarchy && Behaviours.IsAwake(this))
					Behaviours.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}

		internal void SetEnabledSilently(bool value) => _enabled = value;

		public bool isActiveAndEnabled => _enabled && !IsDestroyed && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}

		public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);
		public void StopAllCoroutines() => Coroutines.StopAll(this);

		public void InvokeRepeating(string methodName, float time, float repeatRate)
			=> Coroutines.Start(this, Repeat(methodName, time, repeatRate), methodName);

		public void CancelInvoke() => Coroutines.StopAllNamed(this, null);

		private IEnumerator Repeat(string methodName, float time, float repeatRate)
		{
			yield return time > 0f ? new WaitForSeconds(time) : null;
			do
			{
				Messages.Find(GetType(), methodName)?.Invoke(this, null);
				if (repeatRate >= 0f)
					yield return new WaitForSeconds(repeatRate);
			} while (repeatRate >= 0f);
		}
	}
}
