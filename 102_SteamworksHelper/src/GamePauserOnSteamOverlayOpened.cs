/*
 * A component with no members, so attaching it adds no behavior of its own.
 */
using UnityEngine;

namespace SteamworksHelper
{
    internal sealed class GamePauserOnSteamOverlayOpened : MonoBehaviour
    {
    }
}
