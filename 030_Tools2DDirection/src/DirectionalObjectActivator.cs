/*
 * Shows its content only while the parent container's direction equals the configured one. It
 * re-evaluates on each direction change and stops listening when this object is destroyed.
 */
using UnityEngine;
using UniRx;

namespace Tools2D.Direction
{
    public class DirectionalObjectActivator : MonoBehaviour
    {
        [SerializeField]
        private Direction2D _direction;

        [SerializeField]
        private GameObject _content;

        private void Awake()
        {
            GetComponentInParent<DirectionDataContainer>().DirectionProperty.Subscribe(direction =>
            {
                Activate(_direction == direction);
            }).AddTo(gameObject);
        }

        private void Activate(bool activate) => _content.SetActive(activate);
    }
}
