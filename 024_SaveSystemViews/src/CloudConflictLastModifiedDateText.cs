/*
 * Shows when the file on one side of the current cloud conflict was last changed, and rebuilds the
 * text every time the object is enabled.
 */
using System;
using Tools;
using TextTools;
using UnityEngine;

namespace SaveSystem.Views
{
    internal sealed class CloudConflictLastModifiedDateText : BasicText
    {
        [SerializeField] private bool _isLocalFiles;
        [SerializeField] private GameText _lastModifiedText;
        [SerializeField] private BaseCloudSaveData _cloudSaveData;

        private void OnEnable()
        {
            // The flag picks the side: the local file's edit time or the cloud file's upload time,
            // both read from the conflict current at enable time.
            DateTime date = _isLocalFiles ? _cloudSaveData.CurrentConflict.LocalFile.LastEdited : _cloudSaveData.CurrentConflict.CloudFile.LastUploaded;
            SetText(GetText(date));
        }

        private string GetText(DateTime dateTime)
        {
            // Formatted in the player's current culture and made bold before it replaces #VALUE in
            // the localized template.
            string date = dateTime.ToString(System.Globalization.CultureInfo.CurrentCulture).Bold();
            return _lastModifiedText.Replace("#VALUE", date);
        }
    }
}
