/*
 * Formatter asset that appends a '<page>' tag and then the configured strings joined by comma and
 * space, optionally sorted first.
 */
using System.Linq;
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/StringArrayAppendFormatter")]
    internal sealed class StringArrayAppendFormatter : TextFormatter
    {
        [SerializeField]
        private StringArrayDataHolder _data;

        [SerializeField]
        private bool _sort;

        public override string ProcessString(string originalString)
        {
            // Sorting works on a copy using default string ordering. For example, 'text' with
            // ['b','a'] sorted gives 'text<page>a, b'.
            var collection = (!_sort ? _data.Value : _data.Value.OrderBy(s => s).ToArray());
            return originalString + "<page>" + string.Join(", ", collection);
        }
    }
}
