/*
 * Holds HTTP status code 200 as a named constant for comparisons.
 */
namespace Tools
{
    public static class HTTPCodes
    {
        public const int Success = 200;
    }
}
