/*
 * Marks a seat: seating a passenger parents it to the seat at zero local offset and moves its
 * sprites to the seat's sorting layer.
 */
using Tools;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    public class PassengerSeat : MonoBehaviour
    {
        [SerializeField]
        [SortingLayer]
        private int _layer;

        public void SeatOn(IPassenger passenger)
        {
            passenger.Object.transform.parent = transform;
            passenger.Object.transform.localPosition = Vector3.zero;

            passenger.SetSortingLayer(_layer);
        }
    }
}
