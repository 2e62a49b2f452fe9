// Stand-in for Unity.PlatformToolkit's entry point on a desktop player without a platform account:
// Initialize completes at once, every capability is off, there is no account service (Accounts is
// null) and no local saving system (LocalSaving is null).
using System.Threading.Tasks;

namespace Unity.PlatformToolkit
{
	public static class PlatformToolkit
	{
		public static PlatformCapabilities Capabilities { get; } = new PlatformCapabilities();

		public static IAccountSystem Accounts => null;

		public static ISavingSystem LocalSaving => null;

		public static Task Initialize() => Task.CompletedTask;
	}

	public sealed class PlatformCapabilities
	{
		public bool Accounts => false;
		public bool AccountAchievements => false;
		public bool LocalSaving => false;
		public bool PrimaryAccount => false;
		public bool PrimaryAccountEstablishLimited => false;
	}
}
