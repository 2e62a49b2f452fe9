/*
 * Controls whether a block button in the answer-by-blocks exercise can be clicked. Awake caches
 * the button, the parent exercise data and this element's data, including whether the element sits
 * in the result area. Start recomputes interactability one frame after the block, its in-result
 * status or the all-in-result signal changes. It also locks the button two frames after an answer
 * is confirmed.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AnswerByBlockElementEnablerView : MonoBehaviour
{
    private Button _button;
    private AnswerByBlocksDataContainer _data;
    private AnswerByBlockElementDataContainer _elementData;
    private bool _isResult;

    void Awake()
    {
        _button = GetComponent<Button>();
        _data = GetComponentInParent<AnswerByBlocksDataContainer>();
        _elementData = GetComponent<AnswerByBlockElementDataContainer>();

        _isResult = _elementData.IsResult;
    }

    void Start()
    {
        _data.OnAnswerConfirmed.DelayFrame(2)
            .Subscribe(_ => OnAnswerConfirmed()).AddTo(gameObject);
        // StartWith gives the init source a first value, so waiting for an init-done event never
        // holds the combination back. Each later init-done event re-runs the check with the latest
        // values.
        _elementData.OnInitDoneObservable.StartWith(Unit.Default).CombineLatest(
            _elementData.Block,
            _elementData.IsBlockInResult,
            _data.OnAllBlocksInResult,
            (a, block, isInResult, allInResult) => (a, block, isInResult, allInResult)).DelayFrame(1).Subscribe(
            t => OnBlockInResultStatusChanged(t.Item2, t.Item3, t.Item4)).AddTo(gameObject);
    }

    private void OnBlockInResultStatusChanged(JapaneseSentenceBlock block, bool isInResult, bool allInResult)
    {
        if (block == null)
        {
            Enable(false);
            return;
        }
        
        if (block.IsPunctuation())
        {
            Enable(false);
            return;
        }

        // Once every block is in the result, only result-side elements can stay clickable.
        if (allInResult && !_isResult)
        {
            Enable(false);
            return;
        }
        
        // Example: a result element is clickable while its block is in the result, and a pending
        // element while its block is not.
        Enable(_isResult == isInResult);
    }

    private void OnAnswerConfirmed()
    {
        Enable(false);
    }

    private void Enable(bool enable)
    {
        _button.interactable = enable;
    }
}
