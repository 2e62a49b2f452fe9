/*
 * A series that supplies x positions as doubles; a date series converts its dates to OLE
 * Automation values.
 */
namespace Graph
{
    public interface IXValues
    {
        public double[] XValues { get; }
    }
}
