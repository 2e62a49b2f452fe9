/*
 * Exposes a read-only Unity Sprite to callers of this contract.
 */
using UnityEngine;

namespace Tools.Interfaces
{
    public interface ISprite
    {
        Sprite Sprite { get; }
    }
}
