/// <summary>
/// What an introduction step shows beside its text: nothing more, the player name choice or the
/// player skin choice. Widgets under the introduction show or resize according to it.
/// </summary>
public enum IntroductionScreenType
{
    Standard,
    PlayerName,
    PlayerSkin
}
