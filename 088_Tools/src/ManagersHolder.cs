/*
 * An empty singleton type that ManagersHolderChecker instantiates from a serialized reference when
 * no instance exists.
 */
namespace Tools
{
	public class ManagersHolder : Singleton<ManagersHolder>
	{

	}
}
