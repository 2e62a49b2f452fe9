/*
 * Seats a passenger at this seat's origin by reparenting it here, and switches all its sprites to
 * the seat's sorting layer.
 */
using Tools;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    public class PassengerSeat : MonoBehaviour
    {
        [SerializeField, SortingLayer]
        int _layer;

        public void SeatOn(IPassenger passenger)
        {
            passenger.Object.transform.parent = transform;
            passenger.Object.transform.localPosition = Vector3.zero;
            passenger.SetSortingLayer(_layer);
        }
    }
}
