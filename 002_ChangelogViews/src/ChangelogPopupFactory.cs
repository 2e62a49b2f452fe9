/*
 * Shows changelogs in a popup. It first marks the saved changelog data as seen, then creates a
 * popup from the blueprint through the PopupManager singleton. It sets the title and a description
 * built from the entries in the order given, skipping hidden ones.
 */
using System.Collections.Generic;
using System.Text;
using Popups;
using TextTools;
using Tools;

namespace Changelog.Views;

internal static class ChangelogPopupFactory
{
    public static void DisplayChangelogsPopup(
        PopupBlueprint blueprint,
        GameText title,
        IEnumerable<ChangelogData> changelogs,
        ChangelogSavedDataHolder changelogSavedData
    )
    {
        changelogSavedData.MarkAllSeen();

        MonoSingleton<PopupManager>.Instance
            .Create(blueprint)
            .SetTitle((string)title)
            .SetDescription(GetChangelogsText(changelogs))
            .Show();
    }

    private static string GetChangelogsText(IEnumerable<ChangelogData> changelogs)
    {
        var stringBuilder = new StringBuilder();

        foreach (ChangelogData changelog in changelogs)
        {
            if (changelog.Hide)
                continue;

            stringBuilder.AppendLine(changelog.Key.Left().Bold().Alpha(1f));

            // The date uses the culture-dependent short date pattern "d" and is shown smaller and
            // dimmer than the key.
            stringBuilder.AppendLine(changelog.GetDate().ToString("d").Left().Size(0.9f).Alpha(0.7f).Italic());

            stringBuilder.AppendLine(changelog.GetContentText());
            // Two blank lines follow every entry, including the last, to separate entries.
            stringBuilder.AppendLine("");
            stringBuilder.AppendLine("");
        }

        return stringBuilder.ToString();
    }
}
