/*
 * Immutable record of a clicked TextMeshPro link: the link data plus the world-space position,
 * height and width of the character nearest the click. IsEmpty reports whether the link data
 * itself is empty.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;
using Tools;
using TextTools;


namespace InputSystemTools.Views
{
    public readonly struct TMPLinkClickInfo
    {
        public readonly Vector2 Position;
        public readonly float Height;
        public readonly float Width;
        public readonly TMP_LinkInfo LinkInfo;

        public TMPLinkClickInfo(TMP_LinkInfo linkInfo, Vector2 position, float height, float width)
        {
            Position = position;
            LinkInfo = linkInfo;
            Height = height;
            Width = width;
        }

        public bool IsEmpty()
        {
            return LinkInfo.IsEmpty();
        }
    }
}
