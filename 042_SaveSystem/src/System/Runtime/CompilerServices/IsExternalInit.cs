namespace System.Runtime.CompilerServices
{
#if !NET5_0
    public static class IsExternalInit
    {
    }
#endif
}
