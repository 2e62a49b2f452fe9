/*
 * Names four value kinds: text, true/false, floating-point and integer.
 */
namespace Tools
{
    public enum DataType
    {
        String,
        Boolean,
        Float,
        Int
    }
}
