/// <summary>
/// The TMP style sheet entries the game writes around a text with <c>WithStyle</c>.
/// </summary>
public enum TextStyle
{
    TestElementHighlight,
    Conjugation,
    Meaning,
    Reading,
    NPC,
    Tooltip,
    Town,
    WordElement,
    SpecialPatrons,
    ChatBoxSender,
    DiaryTitle,
    HiraganaTitle,
    KatakanaTitle
}
