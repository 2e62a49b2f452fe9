/*
 * Animates a block flying between the pending and result panels each time the exercise reports a
 * moved block. A pooled element takes the block's text, starts on the origin slot, then moves to
 * the destination slot while fading out. The destination slot stays hidden during the flight and
 * is shown again when the pooled element is released. The subscription exists only while the
 * component is enabled.
 */
using System;
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine;
using Tools;

[RequireComponent(typeof(PrefabBasedPoolHandler))]
public class AnswerByBlockMoveAnimationView : MonoBehaviour
{
    /// <summary>
    /// Assigning a new Disposable disposes the previous one, so enabling the component again never
    /// stacks subscriptions. AddTo also disposes it when the GameObject is destroyed.
    /// </summary>
    private readonly SerialDisposable _disposable = new SerialDisposable();
    [SerializeField] private GameObject _resultPanel;
    [SerializeField] private GameObject _pendingPanel;
    [SerializeField] private TextFormatter _textFormatter;
    [SerializeField] private bool _withColor;
    [SerializeField] private JapaneseWordsDictionaries _dictionaries;

    private AnswerByBlocksDataContainer _data;
    private PrefabBasedPoolHandler _pool;

    private const DG.Tweening.Ease FadeEase = DG.Tweening.Ease.InExpo;
    private const float AnimationDuration = 0.35f;
    private const DG.Tweening.Ease AnimationEase = DG.Tweening.Ease.InCubic;

    void Awake()
    {
        _disposable.AddTo(gameObject);
        _pool = GetComponent<PrefabBasedPoolHandler>();
        _data = GetComponentInParent<AnswerByBlocksDataContainer>();
    }

    void OnEnable()
    {
        _disposable.Disposable = _data.OnBlockMoved.Subscribe(OnBlockMoved);
    }

    private void OnBlockMoved(MovedBlockInfo movedBlockInfo)
    {
        // Moves that lack an origin or a destination produce no animation.
        if (movedBlockInfo == null || (!movedBlockInfo.HasOriginAndDestination))
        {
            return;
        }

        GameObject element = _pool.Get();
        element.GetComponentInChildren<TMP_Text>().text = GetBlockString(movedBlockInfo.BlockIndex);
        // From pending, the origin is child PendingIndex of the pending panel and the destination
        // is child ResultIndex of the result panel; otherwise the roles swap. GetChild throws if
        // the index is out of range.
        Transform origin = GetBlockTransform(movedBlockInfo.IsFromPending? movedBlockInfo.PendingIndex : movedBlockInfo.ResultIndex,
            movedBlockInfo.IsFromPending
                ? _pendingPanel
                : _resultPanel);
        
        Transform destination = GetBlockTransform(
            movedBlockInfo.IsFromPending? movedBlockInfo.ResultIndex : movedBlockInfo.PendingIndex,
            movedBlockInfo.IsFromPending
                ? _resultPanel
                : _pendingPanel);

        CanvasGroup canvasGroup = element.GetComponent<CanvasGroup>();
        element.transform.position = origin.position;
        canvasGroup.alpha = 1;
        // Hiding the destination keeps the block from appearing twice while the copy flies toward
        // it.
        HideDestination(destination.gameObject);
        
        Sequence mysequence = DOTween.Sequence();

        // Join starts the fade together with the move, so both run for 0.35 seconds.
        mysequence.Append(element.transform.DOMove(destination.position, AnimationDuration)).SetEase(AnimationEase);
        mysequence.Join(canvasGroup.DOFade(0, AnimationDuration)).SetEase(FadeEase);
        // Runs after both tweens end, returning the copy to the pool and revealing the real slot.
        mysequence.AppendCallback(() => {
            _pool.Release(element);
            ShowDestination(destination.gameObject);
        });
    }

    private void HideDestination(GameObject destination)
    {
        // Only the first CanvasGroup found on the slot or its children is changed.
        destination.GetComponentInChildren<CanvasGroup>().alpha = 0;
    }

    private void ShowDestination(GameObject destination)
    {
        destination.GetComponentInChildren<CanvasGroup>().alpha = 1;
    }

    private string GetBlockString(int blockIndex)
    {
        JapaneseSentenceBlock block = _data.GetBlock(blockIndex);
        return _textFormatter.ProcessString(block.ToDisplayString(_dictionaries, false, null, true, _withColor));
    }

    void OnDisable()
    {
        // Stops new animations only; sequences already running still finish and run their
        // callbacks.
        _disposable.Disposable?.Dispose();
    }

    private Transform GetBlockTransform(int index, bool isPending)
    {
        return GetBlockTransform(index, isPending ? _pendingPanel : _resultPanel);
    }

    private Transform GetBlockTransform(int index, GameObject container)
    {
        return container.transform.GetChild(index);
    }
}
