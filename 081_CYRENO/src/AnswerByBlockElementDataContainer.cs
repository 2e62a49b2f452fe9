/*
 * Holds one block element's state and links it to the shared AnswerByBlocksDataContainer through
 * its sibling index: a position in BlocksPending on the pending side, a result slot key on the
 * result side. Each shared init resolves its block index, block and active flag, then raises this
 * element's own init event; later it tracks moves of its block and replacements of its slot.
 * MoveBlock sends clicks back to the shared container.
 */
using System;
using UniRx;
using UnityEngine;

public class AnswerByBlockElementDataContainer : MonoBehaviour
{
    private readonly ReactiveProperty<JapaneseSentenceBlock> _currentBlock = new ReactiveProperty<JapaneseSentenceBlock>();
    private readonly ReactiveProperty<bool> _isActive = new ReactiveProperty<bool>();//for unused elements in result
    private readonly ReactiveProperty<bool> _isBlockInResult = new ReactiveProperty<bool>();

    [SerializeField] private bool _isResult;

    public IReadOnlyReactiveProperty<JapaneseSentenceBlock> Block => _currentBlock;
    public IReadOnlyReactiveProperty<bool> IsActive => _isActive;
    public IReadOnlyReactiveProperty<bool> IsBlockInResult => _isBlockInResult;
    public int BlockIndex { get; private set; }

    private readonly Subject<Unit> _onInitDone = new Subject<Unit>();
    
    private AnswerByBlocksDataContainer _data;

    private int _index;

    public IObservable<Unit> OnInitDoneObservable => _onInitDone;
    public bool IsResult => _isResult;


    private void Awake()
    {
        _data = GetComponentInParent<AnswerByBlocksDataContainer>();
        // Cached once, so the element's position among its siblings must not change after Awake or
        // it reads the wrong slot.
        _index = transform.GetSiblingIndex();
    }

    private void Start()
    {
        if (_isResult)
        {
            _data.BlocksInResult.ObserveReplace()
                .Where(element => element.Key == _index)
                .Subscribe(element => OnResultBlockChanged(element.NewValue))
                .AddTo(gameObject);
        }
        
        // Matches on the block index held now, so after a slot change the element follows its new
        // block.
        _data.OnBlockMoved
            .Where(info => info.BlockIndex == BlockIndex)
            .Subscribe(OnBlockMoved)
            .AddTo(gameObject);

        _data.OnInitDone
            .Subscribe(_=>OnInitDone())
            .AddTo(gameObject);
        
        // Shared init events are not replayed, so one raised before this Start would otherwise be
        // missed.
        OnInitDone();
    }

    private void OnInitDone()
    {
        
        bool hasResultElement = _data.BlocksInResult.ContainsKey(_index);
        if (_isResult && hasResultElement)//If we're looking for a Result Elements, but there is no element at that index, it means the number of elements in result is not the same as in pending, but they are not all "EMPTY" 
        {
            int result = _data.BlocksInResult[_index];
            var block = _data.GetBlock(result);
            // An empty slot (null block) stays visible; only new-line and white-space blocks are
            // hidden.
            bool isActive = block == null || (!block.IsNewLine() && !block.IsWhiteSpace());
            _isActive.SetValueAndForceNotify(isActive);

            SetBlockValue(result,forceNotify:false);
        }
        else if (!_isResult)
        {
            int[] pending = _data.BlocksPending.Value;
            // Pending elements past the array end are inactive and get -1, e.g. element 4 when 3
            // blocks are pending.
            bool isActive = _index < pending.Length;
            _isActive.SetValueAndForceNotify(isActive);
            SetBlockValue(isActive ? _data.BlocksPending.Value[_index] : -1,forceNotify:false);
        }
        else
        {
            _isActive.SetValueAndForceNotify(false);
            SetBlockValue(-1,forceNotify:false);
        }
        
        _onInitDone.OnNext(Unit.Default);
    }

    private void OnBlockMoved(MovedBlockInfo movedBlockInfo)
    {
        _isBlockInResult.Value = movedBlockInfo.IsFromPending;
    }

    private void OnResultBlockChanged(int newBlockIndex)
    {
        SetBlockValue(newBlockIndex>=0? _data.BlocksInResult[_index] : -1,false);
    }

    private void SetBlockValue(int blockIndex, bool forceNotify = false)
    {
        BlockIndex  = blockIndex;

        var block = _data.GetBlock(blockIndex);

        // Forced so subscribers are notified even when the same block is set again on re-init.
        _currentBlock.SetValueAndForceNotify(block);

        var isBlockInResult = _data.IsBlockInResult(blockIndex);

        if (forceNotify)
            _isBlockInResult.SetValueAndForceNotify(isBlockInResult);
        else
            _isBlockInResult.Value = isBlockInResult;
    }

    public void MoveBlock()
    {
        if(_currentBlock.Value == null || _currentBlock.Value.IsFixed())
            return;
        
       // A pending element only moves a block that is not in the result and a result element only
       // one that is; fixed blocks never move.
       if (_data.IsBlockInResult(BlockIndex)  ==  _isResult)
           _data.MoveBlock(BlockIndex);
    }

    public bool IsAtCorrectPosition()
    {
        if(!_isResult)
            return false;
        
        if(Block.Value == null)
            return false;

        return _data.IsResultBlockAtCorrectPosition(Block.Value, BlockIndex);
    }
}
