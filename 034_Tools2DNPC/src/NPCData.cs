/*
 * Asset describing one NPC: key, display name, skin, voice pitch and type, all exposed read-only.
 */
using System;
using UnityEngine;
using Tools;
using Tools.Interfaces;
using Tools2D.Skin;
using UniRx;

namespace Tools2D.NPC
{
    [CreateAssetMenu(menuName = "Scriptables/NPC/NPC Data")]
    public class NPCData : ScriptableObject,IKey
    {
        [SerializeField] private string _key;
        [SerializeField] private GameText _npcName;
        [SerializeField] private CharacterSkin _characterSkin;
        /// <summary>
        /// The inspector limits pitch to 0.85–1.2, and it defaults to 1.
        /// </summary>
        [SerializeField][Range(0.85f,1.2f)] private float _pitch=1f;
        [SerializeField] private NPCType _type;

        public GameText Name => _npcName;

        public float Pitch => _pitch;

        public string Key => _key;

        public NPCType Type => _type;

        /// <summary>
        /// Virtual so that derived data can build the skin instead of returning the stored one.
        /// </summary>
        public virtual CharacterSkin GetSkin()
            => _characterSkin;
    }
}
