/*
 * Declares a contract for objects that expose read-only tooltip text.
 */
namespace Tooltips.Interfaces
{
    public interface ITooltipText
    {
        string TooltipText { get; }
    }
}
