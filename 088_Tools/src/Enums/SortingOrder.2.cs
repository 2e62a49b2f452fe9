/*
 * Two-value sort direction, with Asc stored as 0 and Desc as 1.
 */
namespace Tools.Enums
{
	public enum SortingOrder
	{
		Asc = 0,
		Desc = 1
	}
}
