/*
 * Builds, once at start, a newline-separated list from a string array, optionally sorted,
 * formatted per entry, and cut down to one column of a round-robin split.
 */
using Tools;
using UniRx;
using UnityEngine;
using System.Linq;
using System.Text;

namespace TextTools.Views
{
    internal sealed class TextViewFromStringArray : BasicText
    {
        [SerializeField]
        private StringArrayDataHolder _stringArray = default;
        [SerializeField]
        private Optional<TextFormatter> _formatter = default;
        [SerializeField]
        private Optional<int> _columnIndex = default;
        [SerializeField]
        private Optional<int> _nColumns = default;
        [SerializeField]
        private bool _alphabeticalOrder = true;

        private void Start()
        {
            SetText(GetText());
        }

        private string GetText()
        {
            StringBuilder builder = new StringBuilder();
            // Index counts every element in iteration order, included or not, so after sorting the
            // column split follows sorted positions.
            var index = 0;
            if (_alphabeticalOrder)
            {
                foreach (var str in _stringArray.Value.OrderBy(s => s))
                {
                    if (ShouldInclude(index))
                    {
                        var processed = ProcessElement(str);
                        // AppendLine ends every entry, the last included, with a newline; an empty
                        // array gives an empty string.
                        builder.AppendLine(processed);
                    }
                    index++;
                }
            }
            else
            {
                foreach (var str in _stringArray.Value)
                {
                    if (ShouldInclude(index))
                    {
                        var processed = ProcessElement(str);
                        builder.AppendLine(processed);
                    }
                    index++;
                }
            }

            return builder.ToString();
        }

        private bool ShouldInclude(int index)
        {
            // Keeps positions whose remainder by the column count equals the column index: count
            // 3, index 1 keeps 1, 4, 7. The count's Enabled flag is ignored; 0 throws
            // DivideByZeroException.
            return !_columnIndex.Enabled || index % _nColumns.Value == _columnIndex.Value;
        }

        private string ProcessElement(string element)
        {
            if (_formatter.Enabled)
            {
                return _formatter.Value.ProcessString(element);
            }
            else
            {
                return element;
            }  
        }
    }
}
