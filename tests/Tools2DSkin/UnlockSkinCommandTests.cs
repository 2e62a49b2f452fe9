/*
 * Checks the developer console command that unlocks skins. Each test gets a new SkinAssets with
 * its saves loaded, and the command is made by reflection from its type name and wired to the
 * unlockable collection and the unlocked-skins save. The return codes checked are: 0 for a known
 * key, for "all" and for "-list"; 1 for an unknown key; 5 when no argument is given.
 */
using Tests.Tools;
using Tools2D.Skin;
using UnityEngine;
using Xunit;

namespace Tests.Tools2DSkin
{
	public class UnlockSkinCommandTests : System.IDisposable
	{
		private readonly SkinAssets _assets = new SkinAssets();
		private readonly global::DevConsole.ConsoleCommand _command;

		public UnlockSkinCommandTests()
		{
			// Saves are loaded before the command is built, so the tests start with nothing
			// unlocked.
			_assets.LoadAll();
			// The command is internal to the part: made by its type name, as its asset would be.
			var type = typeof(SkinElementUnlocker).Assembly.GetType("Tools2D.Skin.UnlockSkinElementCommand");
			_command = (global::DevConsole.ConsoleCommand)ScriptableObject.CreateInstance(type);
			SerializedFields.Set(_command, "_command", "unlockSkin");
			SerializedFields.Set(_command, "_unlockableSkins", _assets.Unlockables);
			SerializedFields.Set(_command, "_unlockedSkins", _assets.Unlocked);
		}

		public void Dispose() => _assets.Dispose();

		[Fact]
		public void UnlocksOneSkinByKey()
		{
			Assert.Equal(0, _command.Process(new[] { "hat_top" }));
			Assert.True(_assets.Unlocked.IsUnlocked("hat_top"));
			Assert.False(_assets.Unlocked.IsUnlocked("hair_gold"));
		}

		[Fact]
		public void AllUnlocksEveryUnlockableSkin()
		{
			Assert.Equal(0, _command.Process(new[] { "all" }));
			// "all" unlocks exactly the two unlockable skins.
			Assert.Equal(2, _assets.Unlocked.GetUnlockedSkinsCount());
		}

		[Fact]
		public void ListPrintsTheKeys()
		{
			var logs = Logs.Capture(() => Assert.Equal(0, _command.Process(new[] { "-list" })));
			Assert.Contains(logs, l => l.Contains("- hair_gold") && l.Contains("- hat_top"));
			// Listing prints the keys but unlocks nothing.
			Assert.Equal(0, _assets.Unlocked.GetUnlockedSkinsCount());
		}

		[Fact]
		public void UnknownKeyOrNoArgumentIsAnError()
		{
			// Keys are matched with their exact case: "Hat_Top" does not match "hat_top".
			Assert.Equal(1, _command.Process(new[] { "Hat_Top" }));
			Assert.Equal(5, _command.Process(new string[0]));
			Assert.Equal(0, _assets.Unlocked.GetUnlockedSkinsCount());
		}
	}
}
