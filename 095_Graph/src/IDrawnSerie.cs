/*
 * An item placed on an axis for drawing, which wraps the underlying data series.
 */
namespace Graph
{
    public interface IDrawnSerie
    {
        public ISerie Serie { get; }
    }
}
