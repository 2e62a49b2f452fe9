// Stand-in for UnityEngine.EventSystems.UIBehaviour: the base of the UI components, a MonoBehaviour
// whose life cycle messages are protected virtual members that subclasses override.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }

		protected virtual void OnEnable() { }

		protected virtual void Start() { }

		protected virtual void OnDisable() { }

		protected virtual void OnDestroy() { }

		public virtual bool IsActive() => isActiveAndEnabled;
	}
}
