using Inventory;
using Tools2D.NPC;

namespace NPCGift
{
    /// <summary>
    /// Represents an NPC with a particular item
    /// </summary>
    public record NPCItemGift (NPCData NPC, ItemData Item);
}
