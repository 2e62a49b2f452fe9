namespace InputTools
{
    /// <summary>
    /// What the player's input currently drives. Scenes pick the input under which the player walks
    /// and the inputs under which interaction is blocked; the first value is the one a fresh
    /// <see cref="ReactiveInputTypeVariable"/> holds.
    /// </summary>
    public enum InputType
    {
        Player,
        UI,
        Minigame
    }
}
