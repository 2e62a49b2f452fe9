/*
 * Shows the canvas only while the player rides the parent carrier: Awake watches the carrier's
 * passenger count, and OnPassengersChanged turns the canvas on or off from ContainsPlayer.
 */
using System;
using Tools2D.PassengerCarrier;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier.View
{
    /// <summary>
    /// プレイヤーが搭乗中のみPassengerCarrierのUIが更新される
    /// （PassengerCarrierはNPC含めて常に回転するため）
    /// </summary>
    public class PassengerCarrierPlayerUIEnabler : MonoBehaviour
    {
        private PassengerCarrier _carrier;

        [SerializeField] private Canvas _canvas;


        private void Awake()
        {
            _carrier = GetComponentInParent<PassengerCarrier>();

            // Passing true also emits the current count at once, so the canvas starts in the right
            // state; the subscription ends with this GameObject.
            _carrier.Passengers.ObserveCountChanged(true)
                .ThrottleFrame(0, FrameCountType.EndOfFrame)    //乗員変動毎にUIの更新は不要なため、更新タイミングを制限
                .Subscribe(_ => OnPassengersChanged())
                .AddTo(gameObject);
        }




        private void OnPassengersChanged() 
        {
            _canvas.gameObject.SetActive(_carrier.ContainsPlayer());
        }
    }
}
