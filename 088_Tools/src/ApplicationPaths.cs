/*
 * Returns Unity's persistent data folder as the root for locally stored data.
 */
using UnityEngine;

namespace Tools {
public static class ApplicationPaths
{
    public static string GetLocalRootDataPath()
    {
        return Application.persistentDataPath;
    }
}
}
