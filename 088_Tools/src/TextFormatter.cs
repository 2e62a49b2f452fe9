/*
 * Base formatter asset whose Format simply forwards to the ProcessString that each subclass
 * implements.
 */
using Tools.Interfaces;
using UnityEngine;

namespace Tools
{
    public abstract class TextFormatter : ScriptableObject, ITextFormatter
    {
        public abstract string ProcessString(string originalString);

        public string Format(string originalString)
        {
            return ProcessString(originalString);
        }
    }
}
