/*
 * Gives fixed blocks their own button and text colors and restores the defaults for other or empty
 * blocks. The check runs once in Start and again after init-done events.
 */
using UniRx;
using UnityEngine;

[RequireComponent(typeof(AnswerByBlockElementDataContainer))]
[RequireComponent(typeof(UITools.GameColorApplier))]
public class AnswerByBlockFixedBlockElementView : MonoBehaviour
{
    [SerializeField] UITools.GameColorApplier _textColorApplier;
    [SerializeField] Tools.GameColor _fixedBlockColor;
    [SerializeField] Tools.GameColor _fixedBlockTextColor;

    UITools.GameColorApplier _buttonColorApplier;
    AnswerByBlockElementDataContainer _data;

    private void Awake()
    {
        _data = GetComponent<AnswerByBlockElementDataContainer>();
        _buttonColorApplier = GetComponent<UITools.GameColorApplier>();
        // ThrottleFrame(1) emits only after a frame without new events, so init-done events in
        // consecutive frames cause one refresh.
        GetComponentInParent<AnswerByBlocksDataContainer>()
            .OnInitDone.ThrottleFrame(1)
            .Subscribe(_ => OnInitDone()).AddTo(gameObject);
    }

    void Start()
    {
        OnInitDone();
    }

    void OnInitDone()
    {
        var block = _data.Block.Value;
        if (block == null || !block.IsFixed())
        {
            // Both appliers are reset so a reused element that held a fixed block does not keep
            // its colors.
            _buttonColorApplier.ApplyDefaultColor();
            _textColorApplier.ApplyDefaultColor();
            return;
        }
        _buttonColorApplier.OverrideColor(_fixedBlockColor, 0.5f);
        _textColorApplier.OverrideColor(_fixedBlockTextColor);
    }
}
