/*
 * Holds one changelog entry as an editable asset, keyed by its dotted version string, with its
 * text and release date stored as separate day, month and year fields.
 */
using System;
using Tools;
using Tools.Interfaces;
using UnityEngine;

namespace Changelog
{
    [CreateAssetMenu(menuName = "Scriptables/Changelog/Changelog Data")]
    public class ChangelogData : ScriptableObject, IKey
    {
        #region Properties

        public string Key => _version;

        #endregion Properties

        #region Editable Fields

        [SerializeField]
        [Tooltip("Format X.X.X, ex: 0.01.0405")]
        private string _version;

        [SerializeField]
        private GameText _content;

        [Header("Date")]
        [SerializeField]
        private int _day;

        [SerializeField]
        private int _month;

        [SerializeField]
        private int _year;

        #endregion Editable Fields

        #region Methods

        public DateTime GetDate()
        {
            // DateTime throws ArgumentOutOfRangeException when the stored fields form no real
            // date, such as day 0.
            return new DateTime(_year, _month, _day);
        }

        public string GetContentText()
        {
            return (string)_content;
        }

        public int GetVersion()
        {
            // Dots are stripped before parsing, so "0.01.0405" becomes "0010405" and gives 10405;
            // text that still fails to parse yields -1.
            if (int.TryParse(_version.Replace(".", ""), out int value))
                return value;

            return -1;
        }

        #endregion Methods
    }
}
