/*
 * Stores one changelog entry as a Unity asset, keyed by its version string, and converts its
 * stored date and version into a DateTime and an integer.
 */
using Tools;
using Tools.Interfaces;
using UnityEngine;

namespace Changelog
{
    [CreateAssetMenu(menuName = "Scriptables/Changelog/Changelog Data")]
    public class ChangelogData : ScriptableObject, IKey
    {
        [SerializeField, Tooltip("Format X.X.X, ex: 0.01.0405")] private string _version;
        [SerializeField] private GameText _content;
        [Header("Date")] [SerializeField] private int _day;
        [SerializeField] private int _month;
        [SerializeField] private int _year;
        [SerializeField, Tooltip("Left out of the patch notes popup")] private bool _hide;

        public string Key => _version;
        public bool Hide => _hide;
        /// <summary>
        /// Throws if the three fields do not form a real date, such as month 0.
        /// </summary>
        public System.DateTime GetDate() => new System.DateTime(_year, _month, _day);
        public string GetContentText() => (string)_content;
        public int GetVersion()
        {
            // Dots are removed first, so "0.01.0405" parses as 10405; non-numeric or overflowing
            // versions return -1.
            if (int.TryParse(_version.Replace(".",""),out int value))
            {
                return value;
            }
            
            return -1;
        } 
    }
}
