/*
 * An empty public class in the SaveSystem.Analytics namespace, with no members.
 */
using UnityEngine;

namespace SaveSystem.Analytics
{
    public class CloudSaveIssuesLogger
    {

    }
}
