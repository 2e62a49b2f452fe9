/*
 * Event payload published by NPCGiftSaveData after each gift attempt, accepted or not.
 */
namespace NPCGift
{
    public record NPCGiftDoneEventData(NPCItemGift Gift, NPCItemGiftReceiver Receiver, bool Accepted, int TotalCount);
}
