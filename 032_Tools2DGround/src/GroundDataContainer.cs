/*
 * Component that ground colliders carry to supply their GroundData asset.
 */
using Tools;

namespace Tools2D.Ground
{
    public class GroundDataContainer : ScriptableDataContainer<GroundData> { }
}
