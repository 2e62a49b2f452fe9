/*
 * Animates a block moving between the pending and result panels. On each move event it takes a
 * pooled copy, labels it with the block's text, and tweens it from the origin slot to the
 * destination slot while fading it out. The destination slot stays hidden until the callback at
 * the end releases the copy and shows the slot again. Move events are followed only while the
 * component is enabled.
 */
using DG.Tweening;
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(PrefabBasedPoolHandler))]
public class AnswerByBlockMoveAnimationView : MonoBehaviour
{
    /// <summary>
    /// Move and fade share one duration, so the copy reaches the slot just as it becomes fully
    /// transparent.
    /// </summary>
    const Ease FadeEase = Ease.InExpo;
    const float AnimationDuration = .35f;
    const Ease AnimationEase = Ease.InCubic;

    [SerializeField] GameObject _resultPanel;
    [SerializeField] GameObject _pendingPanel;
    [SerializeField] TextFormatter _textFormatter;
    [SerializeField] bool _withColor;
    [SerializeField] JapaneseWordsDictionaries _dictionaries;

    /// <summary>
    /// Assigning a new subscription disposes the previous one, so enabling the component again
    /// never leaves two subscriptions. The disposable is also tied to the game object.
    /// </summary>
    readonly SerialDisposable _disposable = new SerialDisposable();

    AnswerByBlocksDataContainer _data;
    PrefabBasedPoolHandler _pool;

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

    void OnBlockMoved(MovedBlockInfo movedBlockInfo)
    {
        // A move without both ends has no origin or destination slot to animate between.
        if(movedBlockInfo == null || !movedBlockInfo.HasOriginAndDestination)
        {
            return;
        }

        var movedBlockDuplicate = _pool.Get();
        movedBlockDuplicate.GetComponentInChildren<TMPro.TMP_Text>().text = GetBlockString(movedBlockInfo.BlockIndex);

        // Indices are child positions in each panel. A move from pending starts at PendingIndex in
        // the pending panel and ends at ResultIndex in the result panel; a move from the result
        // swaps both the indices and the panels.
        Transform origin = GetBlockTransform(
            movedBlockInfo.IsFromPending ? movedBlockInfo.PendingIndex : movedBlockInfo.ResultIndex,
            movedBlockInfo.IsFromPending);

        Transform destination = GetBlockTransform(
            movedBlockInfo.IsFromPending ? movedBlockInfo.ResultIndex : movedBlockInfo.PendingIndex,
            !movedBlockInfo.IsFromPending);
        var canvasGroup = movedBlockDuplicate.GetComponent<CanvasGroup>();

        movedBlockDuplicate.transform.position = origin.position;
        // The alpha is reset because a pooled copy comes back fully faded from its previous tween.
        canvasGroup.alpha = 1;

        HideDestination(destination.gameObject);

        var sequence = DOTween.Sequence();

        sequence.Append(movedBlockDuplicate.transform.DOMove(destination.position, AnimationDuration))
            .SetEase(AnimationEase);

        sequence.Join(canvasGroup.DOFade(0, AnimationDuration))
            .SetEase(FadeEase);


        // Runs after both joined tweens finish, so the real slot appears only once the copy is
        // gone.
        sequence.AppendCallback(() =>
        {
            _pool.Release(movedBlockDuplicate);
            ShowDestination(destination.gameObject);
        });
    }

    void HideDestination(GameObject destination)
    {
        // Acts on the first CanvasGroup found on the slot or its children.
        destination.GetComponentInChildren<CanvasGroup>().alpha = 0;
    }

    void ShowDestination(GameObject destination)
    {
        destination.GetComponentInChildren<CanvasGroup>().alpha = 1;
    }

    string GetBlockString(int blockIndex)
    {
        var block = _data.GetBlock(blockIndex);
        var unformatedText = block.ToDisplayString(_dictionaries, false, null, true, _withColor);
        var formatedText = _textFormatter.ProcessString(unformatedText);

        return formatedText;
    }

    void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    Transform GetBlockTransform(int index, bool isPending)
    {
        return GetBlockTransform(index, isPending ? _pendingPanel : _resultPanel);
    }

    Transform GetBlockTransform(int index, GameObject container)
    {
        // The index must be below the panel's child count, or GetChild throws.
        return container.transform.GetChild(index);
    }
}
