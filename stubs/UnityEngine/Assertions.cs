// Stand-in for UnityEngine.Assertions: the namespace that built files import; none of its members is called.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}
