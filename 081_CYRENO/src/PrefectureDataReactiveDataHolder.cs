/*
 * An editor asset holding the current PrefectureData as a reactive value shared between
 * components.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Geography/Prefecture Data Reactive")]
public class PrefectureDataReactiveDataHolder : ReactiveVariable<PrefectureData> { }
