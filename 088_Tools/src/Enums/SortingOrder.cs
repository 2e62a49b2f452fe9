/*
 * Two sort directions; Asc has underlying value 0 and Desc has 1.
 */
namespace Tools.Enums
{
    public enum SortingOrder
    {
        Asc,
        Desc,
    }
}
