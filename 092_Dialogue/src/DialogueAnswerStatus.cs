/*
 * Default is zero, so an unassigned field of this enum reads as Default.
 */
namespace Dialogue
{
    public enum DialogueAnswerStatus
    {
        Default     = 0,
        Correct     = 1,
        Wrong       = 2
    }
}
