/// <summary>
/// The last finished battle and its outcome, published by BattleEvents.LastBattle.
/// </summary>
public record BattleFinishedData(BattleData Battle, bool HasWon);
