/*
 * An empty public class in the SaveSystem namespace, with no members.
 */
using UnityEngine;

namespace SaveSystem
{
    public class BaseCloudSaveData
    {

    }
}
