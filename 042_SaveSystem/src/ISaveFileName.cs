/*
 * A contract that exposes one read-only save file name string.
 */
using UnityEngine;

namespace SaveSystem
{
    public interface ISaveFileName
    {
        string SaveFileName { get; }
    }
}
