/*
 * An image note with readings: if it has the intruder key it matches only garbage notes, and
 * otherwise it matches notes sharing its key.
 */
using Japanese;
using Tools.Interfaces;
using UnityEngine;

namespace MelreRo
{
    public record ImageKanjiNote(string Key, Sprite Image, string Reading, string SecondaryReading) : IKanjiNote, IImage, IReading
    {
        public bool IsMatching(IKanjiNote other)
        {
            if (this.IsIntruder())
            {
                return other is Garbage;
            }

            return other.Key == this.Key;
        }
    }
}
