/*
 * Turns the six clock digit containers into hour-hand and minute-hand rotations. CombineLatest
 * rebuilds a TimeSpan whenever any digit changes. The frame throttle collapses several digit
 * changes in one frame into a single update at the end of that frame. The subscription exists only
 * while the component is enabled.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

public class ClockBasedPuzzleClockHandView : MonoBehaviour
{
    [SerializeField]
    private GameObject _hourHand;

    [SerializeField]
    private GameObject _minuteHand;

    [Header("House / Minutes Containers")]
    [SerializeField] private ReactiveIntDataContainer _hours_10;
    [SerializeField] private ReactiveIntDataContainer _hours_1;
    [SerializeField] private ReactiveIntDataContainer _minutes_10;
    [SerializeField] private ReactiveIntDataContainer _minutes_1;
    [SerializeField] private ReactiveIntDataContainer _seconds_10;
    [SerializeField] private ReactiveIntDataContainer _seconds_1;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    private void Awake()
    {
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        _disposable.Disposable = Observable.CombineLatest(
                _hours_10.Property, _hours_1.Property,
                _minutes_10.Property, _minutes_1.Property,
                _seconds_10.Property, _seconds_1.Property,
                (h10, h1, m10, m1, s10, s1) =>
            TimeTools.TimeUtils.GetTimeFromHoursMinutesAndSecondsDecimals(h10, h1, m10, m1, s10, s1))
            .ThrottleFrame(0, FrameCountType.EndOfFrame)
            .Subscribe(OnTimeChanged);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void OnTimeChanged(TimeSpan time)
    {
        // Worked example for 3:30: the minute hand gets 30*6-90 = 90 and the hour hand gets 3*30 +
        // 30/2 - 90 = 15, so the hour hand moves half a degree per minute and seconds are ignored.
        // At 12:00 both values are -90, and the negated +90 Z rotation turns a hand drawn along
        // local +X to point up.
        float minuteDegrees = time.Minutes * 6f - 90;
        float hoursDegrees = time.Hours % 12f * 30f + time.Minutes / 2f - 90f;
        _minuteHand.transform.localRotation = Quaternion.Euler(0, 0, -minuteDegrees);
        _hourHand.transform.localRotation = Quaternion.Euler(0, 0, -hoursDegrees);
    }
}
