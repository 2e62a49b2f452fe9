/*
 * Makes a block element's button clickable only while its block exists, is not punctuation and
 * sits on this element's side (result or pending), and disables it for good once the answer is
 * confirmed.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AnswerByBlockElementEnablerView : MonoBehaviour
{
    Button _button;
    AnswerByBlocksDataContainer _data;
    AnswerByBlockElementDataContainer _elementData;
    bool _isResult;

    private void Awake()
    {
        _button = GetComponent<Button>();
        _data = GetComponentInParent<AnswerByBlocksDataContainer>();
        _elementData = GetComponent<AnswerByBlockElementDataContainer>();
    }
    void Start()
    {
        _isResult = _elementData.IsResult;
        // Two frames, one more than the status stream below, so the disable on confirmation lands
        // after any status update queued in the same frame.
        _data.OnAnswerConfirmed.DelayFrame(2)
            .Subscribe(_ => OnAllBlocksMovedToResult())
            .AddTo(gameObject);

        _elementData.OnInitDoneObservable
            .StartWith(Unit.Default)
            .CombineLatest(_elementData.Block, _elementData.IsBlockInResult, (a, block, isInResult) => (a, block, isInResult))
            .DelayFrame(1)
            .Subscribe(t => OnBlockInResultStatusChanged(t.block, t.isInResult)).AddTo(gameObject);
    }

    void OnBlockInResultStatusChanged(JapaneseSentenceBlock block, bool isInResult)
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
        Enable(_isResult == isInResult);
    }

    void OnAllBlocksMovedToResult()
    {
        Enable(false);
    }

    void Enable(bool enable)
    {
        _button.interactable = enable;
    }
}
