/*
 * Contract for drawn elements that report a line thickness as a float.
 */
namespace Graph
{
    public interface IThickness
    {
        float Thickness { get; }
    }
}
