/*
 * Declares an empty internal attribute with no members and no usage restrictions.
 */
namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : global::System.Attribute
    {
    }
}
