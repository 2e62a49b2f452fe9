// Stand-in for Unity.PlatformToolkit's account interfaces: an account system with its primary
// account and change event, an account that gives its saving and achievement systems.
using System;
using System.Threading.Tasks;

namespace Unity.PlatformToolkit
{
	public enum AccountState
	{
		LoggedIn,
		LoggedOut
	}

	public interface IAccount
	{
		Task<ISavingSystem> GetSavingSystem();
		Task<IAchievementSystem> GetAchievementSystem();
	}

	public interface IPrimaryAccount
	{
		Task<IAccount> Establish();
	}

	public interface IAccountSystem
	{
		IPrimaryAccount Primary { get; }
		event Action<IAccount, AccountState> OnChange;
	}

	public interface IAchievementSystem
	{
		void Unlock(string key);
	}
}
