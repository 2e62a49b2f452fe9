/*
 * Immutable tip entry with text, prefecture, group, prefecture-only flag and image, served as game
 * text without audio.
 */
using Tools.Interfaces;
using UnityEngine;

namespace Tips
{
    public record Tip
    (
        string Key, 
        string Text, 
        int Prefecture,
        int Group,
        bool OnlyInPrefecture,
        Sprite Image,
        Color ImageColor
    ) : IGameText
    {
        public string GetText() => Text;

        public bool HasAudio() => false;
        public void PlayAudio(AudioSource audioSource)
        {
        }
        public override string ToString() => Text;
        /// <summary>
        /// Converts a tip to its Text wherever a string is expected.
        /// </summary>
        public static implicit operator string(Tip s) => s.ToString();
    }
}
