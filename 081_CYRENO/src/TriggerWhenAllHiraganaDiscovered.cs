/*
 * Calls Trigger whenever the all-hiragana stream emits true, with the subscription disposed along
 * with this GameObject.
 */
using System;
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

public class TriggerWhenAllHiraganaDiscovered : BaseTrigger
{
    [SerializeField] private WordsSavedDataHolder _wordSavedData;

    private void Start()
    {
        _wordSavedData.AreAllHiraganaUnlocked
            .Where(u => u)
            .Subscribe(_ => Trigger()).AddTo(gameObject);
    }
}
