/*
 * Exposes a read-only length of time as a TimeSpan value.
 */
using System;

namespace Tools.Interfaces
{
    public interface IDuration
    {
        TimeSpan Duration { get; }
    }
}
