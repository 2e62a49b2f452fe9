// Files import this namespace beside (or instead of) Tools. The extension classes themselves
// (StringExtensions, CollectionExtensions, DateTimeExtensions, SystemExtensions, UnityExtensions)
// are declared in namespace Tools, where their callers find them.
namespace Tools.Extensions
{
}
