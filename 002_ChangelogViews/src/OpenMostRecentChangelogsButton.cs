/*
 * On click, sorts the configured changelogs newest first by date and passes them to
 * ChangelogPopupFactory.
 */
using System.Linq;
using Popups;
using Tools;
using UITools;
using UnityEngine;

namespace Changelog.Views;

internal sealed class OpenMostRecentChangelogsButton : BasicButton
{
    [SerializeField] 
    private GameText _popupTitle;
    
    [SerializeField] 
    private ChangelogSavedDataHolder _saveData;

    [SerializeField]
    private ChangelogDataArrayHolder _changelogs;

    [SerializeField]
    private PopupBlueprint _changelogPopup;

    protected override void ClickAction()
    {
        // The sort is lazy and runs when the factory enumerates the entries; entries with equal
        // dates keep their array order.
        var sortedChangelogs = _changelogs.Value
            .OrderByDescending(c => c.GetDate());

        ChangelogPopupFactory.DisplayChangelogsPopup(
            _changelogPopup,
            _popupTitle,
            sortedChangelogs,
            _saveData
        );
    }
}
