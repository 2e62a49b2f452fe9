/*
 * Greys out a pending-panel element once its block has moved to the result: the button gets the
 * no-word color and the text's default is applied with 0 instead of 1. When the block returns,
 * both appliers go back to their defaults.
 */
using UniRx;
using UnityEngine;

[RequireComponent(typeof(AnswerByBlockElementDataContainer))]
[RequireComponent(typeof(UITools.GameColorApplier))]
public class AnswerByBlockPendingElementView : MonoBehaviour
{
    [SerializeField] UITools.GameColorApplier _textColorApplier;
    [SerializeField] Tools.GameColor _buttonNoWordColor;

    UITools.GameColorApplier _buttonColorApplier;
    AnswerByBlockElementDataContainer _data;

    void Awake()
    {
        _data = GetComponent<AnswerByBlockElementDataContainer>();
        _buttonColorApplier = GetComponent<UITools.GameColorApplier>();
    }

    private void Start()
    {
        _data.IsBlockInResult.Subscribe(RefreshView).AddTo(gameObject);
    }

    void RefreshView(bool isInResult)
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
