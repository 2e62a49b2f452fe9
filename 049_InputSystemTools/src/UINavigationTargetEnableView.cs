/*
 * Enables the sibling navigation target only while the closest IUINavigationTargetEnable model
 * exists and reports true. Whenever that model is missing, the target is disabled.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace InputSystemTools
{
    [RequireComponent(typeof(BaseUINavigationTarget))]

    internal sealed class UINavigationTargetEnableView : MonoBehaviour
    {
        private BaseUINavigationTarget _target;

        private void Start()
        {
            _target = GetComponent<BaseUINavigationTarget>();

            this.ListenClosestModel<IUINavigationTargetEnable>().Subscribe(RefreshView).AddTo(gameObject);
        }

        private void RefreshView(IUINavigationTargetEnable model)
        {
            _target.enabled = model != null && model.UINavigationTargetEnable;
        }
    }
}
