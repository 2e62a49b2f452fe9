/// <summary>
/// Battle phases; NotStarted is the default, zero value.
/// </summary>
public enum BattleState
{
    NotStarted,
    Started,
    Introduction,
    Test,
    EndDialogue
}
