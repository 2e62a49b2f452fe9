/*
 * A series that supplies y values as doubles; a horizontal line supplies a single value.
 */
namespace Graph
{
    public interface IYValues
    {
        public double[] YValues { get; }
    }
}
