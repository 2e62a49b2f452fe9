// Stand-in for UnityEngine.LayerMask: a bit per layer, as the serialized field holds it; turns to and
// from the int that the physics queries take.
namespace UnityEngine
{
	public struct LayerMask
	{
		[SerializeField] private int m_Mask;

		public static implicit operator int(LayerMask mask) => mask.m_Mask;

		public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };
	}
}
