/*
 * Empty marker interface used to type the data held by drawn series.
 */
namespace Graph
{
    public interface ISerie
    {
    }
}
