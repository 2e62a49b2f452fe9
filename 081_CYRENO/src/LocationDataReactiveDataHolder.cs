/*
 * An editor asset holding the current LocationData as a reactive value shared between components.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Geography/Location Data Reactive")]
public class LocationDataReactiveDataHolder : ReactiveVariable<LocationData> { }
