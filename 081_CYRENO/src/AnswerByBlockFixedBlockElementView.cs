/*
 * Colours fixed blocks with the serialized button and text colours, and gives every other block
 * the default colours. The check runs in Start and again after init-done events. ThrottleFrame(1)
 * waits one quiet frame, so a burst of events leads to a single refresh.
 */
using System;
using UniRx;
using UnityEngine;
using Tools;

[RequireComponent(typeof(AnswerByBlockElementDataContainer))]
[RequireComponent(typeof(UITools.GameColorApplier))]
public class AnswerByBlockFixedBlockElementView : MonoBehaviour
{
    [SerializeField] private UITools.GameColorApplier _textColorApplier;
    [SerializeField] private GameColor _fixedBlockColor;
    [SerializeField] private GameColor _fixedBlockTextColor;

    private UITools.GameColorApplier _buttonColorApplier;
    
    private AnswerByBlockElementDataContainer _data;

    void Awake()
    {
        _data = GetComponent<AnswerByBlockElementDataContainer>();
        _buttonColorApplier = GetComponent<UITools.GameColorApplier>();

        GetComponentInParent<AnswerByBlocksDataContainer>().OnInitDone.ThrottleFrame(1).Subscribe(
            _ => OnInitDone()).AddTo(gameObject);
    }

    void Start()
    {
        OnInitDone();
    }

    private void OnInitDone()
    {
        JapaneseSentenceBlock block = _data.Block.Value;
        // A missing block is handled like a non-fixed one, so stale fixed colours are cleared.
        if (block == null || !block.IsFixed())
        {
            _buttonColorApplier.ApplyDefaultColor();
            _textColorApplier.ApplyDefaultColor();
            return;
        }

        _buttonColorApplier.OverrideColor(_fixedBlockColor, 0.5f);
        _textColorApplier.OverrideColor(_fixedBlockTextColor);
    }
}
