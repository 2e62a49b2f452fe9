/*
 * Defines two internal attributes that hold nullable-annotation flags as bytes. NullableAttribute
 * keeps an array of flags for one annotated member, parameter or return value.
 * NullableContextAttribute keeps a single flag for a whole type or method. Both allow one instance
 * per target and are not inherited.
 */
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Event |
        AttributeTargets.Field |
        AttributeTargets.GenericParameter |
        AttributeTargets.Parameter |
        AttributeTargets.Property |
        AttributeTargets.ReturnValue,
        AllowMultiple = false,
        Inherited = false
    )]
    internal sealed class NullableAttribute : Attribute
    {
        /// <summary>
        /// Always an array, even when it is built from a single byte, so readers can index it in
        /// the same way for both constructors.
        /// </summary>
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte b)
        {
            // A single flag is wrapped in a one-element array, for example 1 becomes { 1 }.
            NullableFlags = new byte[] { b };
        }
        public NullableAttribute(byte[] b)
        {
            // The caller's array is stored by reference as given.
            NullableFlags = b;
        }
    }

    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Delegate |
        AttributeTargets.Interface |
        AttributeTargets.Method |
        AttributeTargets.Struct,
        AllowMultiple = false,
        Inherited = false
    )]
    internal sealed class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;

        public NullableContextAttribute(byte b)
        {
            Flag = b;
        }
    }
}
