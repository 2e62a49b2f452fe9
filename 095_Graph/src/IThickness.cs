/*
 * Line width of a drawn series, as passed to the Axis chart methods, where it defaults to 10.
 */
namespace Graph
{
    public interface IThickness
    {
        public float Thickness { get; }
    }
}
