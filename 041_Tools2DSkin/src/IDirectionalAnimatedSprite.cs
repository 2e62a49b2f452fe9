/*
 * Contract for fetching one sprite by facing direction and animation frame.
 */
using Tools2D.Direction;
using UnityEngine;

namespace Tools2D.Skin
{
    public interface IDirectionalAnimatedSprite
    {
        Sprite GetSprite(Direction2D direction, int frame);
    }
}
