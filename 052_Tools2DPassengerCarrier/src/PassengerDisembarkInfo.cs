/*
 * Inspector-set description of one passenger's disembarkation: the new parent, the local position
 * under that parent and the direction to face, as applied by PassengerCarrier.ReleasePassenger.
 */
using Tools2D.Direction;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    [System.Serializable]
    public class PassengerDisembarkInfo
    {
        [SerializeField]
        PotentialPassenger _passenger;
        [SerializeField]
        GameObject _parent;
        [SerializeField]
        Vector2 _localPosition;
        [SerializeField]
        Direction2D _direction;

        public Vector2 LocalPosition => _localPosition;
        public GameObject Parent => _parent;
        public PotentialPassenger Passenger => _passenger;
        public Direction2D Direction => _direction;
    }
}
