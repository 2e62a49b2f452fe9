/*
 * On Awake, and only on mobile platforms, the notification manager is initialized with the
 * inspector-set channels before permission is optionally requested.
 */
using Notification.Engine;
using Notification.Model;
using UnityEngine;
using Tools;

namespace Notification.View
{
    public class NotificationInitializer : MonoBehaviour
    {
        [SerializeField]
        private bool _askForPermissionAtStartup = true;

        [SerializeField]
        private NotificationChannelData[] _channels;

        private void Awake()
        {
            if(Utils.IsMobilePlateform(false)) {
                NotificationManager.Instance.Init(_channels);
                if (_askForPermissionAtStartup)
                {
                    NotificationManager.Instance.AskForPermissionIfNeeded();
                }
            }
        }
    }
}
