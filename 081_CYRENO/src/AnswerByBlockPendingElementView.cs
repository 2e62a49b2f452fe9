/*
 * Restyles an element whenever its block enters or leaves the result. While the block is in the
 * result, the button takes the no-word colour and the text default colour is applied with 0.
 * Otherwise both appliers return to their defaults, with 1 passed to the text applier.
 */
using System;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(AnswerByBlockElementDataContainer))]
[RequireComponent(typeof(UITools.GameColorApplier))]
public class AnswerByBlockPendingElementView : MonoBehaviour
{
    [SerializeField] private UITools.GameColorApplier _textColorApplier;
    [SerializeField] private Tools.GameColor _buttonNoWordColor;
    
    private UITools.GameColorApplier _buttonColorApplier;
    
    private AnswerByBlockElementDataContainer _data;

    void Awake()
    {
        _data = GetComponent<AnswerByBlockElementDataContainer>();
        _buttonColorApplier = GetComponent<UITools.GameColorApplier>();
    }

    void Start()
    {
        _data.IsBlockInResult.Subscribe(RefreshView).AddTo(gameObject);
    }

    private void RefreshView(bool isInResult)
    {
        _textColorApplier.ApplyDefaultColor(isInResult ? 0 : 1);

        if (isInResult)
        {
            _buttonColorApplier.OverrideColor(_buttonNoWordColor);
        }
        else
        {
            _buttonColorApplier.ApplyDefaultColor();
        }
    }
}
