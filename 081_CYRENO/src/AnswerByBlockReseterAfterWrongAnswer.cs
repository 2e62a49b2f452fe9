/*
 * Waits a set delay after each confirmed block answer, then resets the blocks if the result is
 * wrong. Correct answers leave the blocks in place.
 */
using System;
using UnityEngine;
using UniRx;
using UITools;

[RequireComponent(typeof(AnswerByBlocksDataContainer))]
public class AnswerByBlockReseterAfterWrongAnswer : MonoBehaviour
{
    [SerializeField] float _delaySec = 1.0f;

    AnswerByBlocksDataContainer _answerByBlockData;

    private void Awake()
    {
        _answerByBlockData = GetComponent<AnswerByBlocksDataContainer>();
    }

    private void Start()
    {
        // Delays each confirmation by _delaySec (1.0 gives one second) before the check. AddTo
        // disposes the subscription with the GameObject.
        _answerByBlockData.OnAnswerConfirmed.Delay(TimeSpan.FromSeconds(_delaySec)).Subscribe(_ => OnAllBlockMoved()).AddTo(gameObject);
    }   

    void OnAllBlockMoved()
    {
        if (_answerByBlockData.IsResultCorrect())
        {
            return;
        }
        _answerByBlockData.ResetBlocks(true);
    }
}
