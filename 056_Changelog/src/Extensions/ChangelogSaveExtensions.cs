using System;
using System.Linq;

namespace Changelog.Extensions
{
    public static class ChangelogSaveExtensions
    {
        /// <summary>
        /// For a save that comes from before the given version: the notes of the list older than that
        /// version are marked seen in the save stored in the folder, the player having played them.
        /// </summary>
        public static void ChangelogAddition(this ChangelogSavedDataHolder changelogSavedData, ChangelogDataArrayHolder changelogs,
            int changelogVersion, string saveDirectory)
        {
            var savedData = changelogSavedData.ReadData(saveDirectory) ?? new SerializableChangelogSavedData();
            var seen = savedData.S ?? Array.Empty<string>();
            var older = changelogs.Value.Where(c => c.GetVersion() < changelogVersion).Select(c => c.Key);
            savedData.S = seen.Union(older).OrderBy(k => k).ToArray();
            changelogSavedData.WriteData(saveDirectory, savedData);
        }
    }
}
