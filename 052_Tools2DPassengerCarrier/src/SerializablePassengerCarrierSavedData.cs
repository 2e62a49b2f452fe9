/*
 * JSON shape of the saved carrier key, kept in the single field C.
 */
using System;
namespace Tools2D.PassengerCarrier
{
    [Serializable]
    public class SerializablePassengerCarrierSavedData
    {
        public string C; // CurrentCarrier
    }
}
