/*
 * Owns the state of one sentence-by-blocks exercise. Init drops empty blocks and shuffles the rest
 * into _blocks; from then on each block is referred to by its index in that shuffled array. Result
 * slots are keyed by a block's position in the original sentence and hold a block index or -1,
 * while pending holds the indices of all non-fixed blocks. MoveBlock toggles a block between the
 * two sides, raises the move event and may confirm the answer, which in turn may raise completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Japanese;
using Tools;
using UniRx;
using UnityEngine;
using Utils = Tools.Utils;

public class AnswerByBlocksDataContainer : MonoBehaviour
{
    /// <summary>
    /// Key is a slot in original sentence order, value a block index into _blocks or NoBlockIndex.
    /// Parasite blocks get no slot.
    /// </summary>
    private readonly ReactiveDictionary<int, int> _blocksInResult = new ReactiveDictionary<int, int>();
    private readonly ReactiveProperty<int[]> _blocksPending = new ReactiveProperty<int[]>();

    [SerializeField] [Tooltip("If true,complete automatically after all the blocks are in result.")]
    private bool _fireCompleteAuto;
    /// <summary>
    /// When set, automatic completion after confirmation only happens for a correct answer.
    /// </summary>
    [SerializeField] private bool _preventFireAutoIfFail;

    private readonly Subject<Unit> _onInitDone = new Subject<Unit>();
    private readonly Subject<(bool isCorrect, bool didntKnow)> _onAnswerConfirmed = new Subject<(bool, bool)>();

    private const int NoBlockIndex = -1;

    private JapaneseSentenceBlock[] _blocks;
    private List<JapaneseSentenceBlock> _originalBlocks;
    public IReadOnlyReactiveDictionary<int, int> BlocksInResult => _blocksInResult;
    public IReadOnlyReactiveProperty<int[]> BlocksPending => _blocksPending;
    public IObservable<Unit> OnInitDone => _onInitDone;
    public IObservable<(bool isCorrect, bool didntKnow)> OnAnswerConfirmed => _onAnswerConfirmed;
    public JapaneseSentence OriginalSentence { get; private set; }


    private readonly Subject<MovedBlockInfo> _onBlockMoved = new Subject<MovedBlockInfo>();
    private readonly Subject<(JapaneseSentence sentence, bool isCorrect)> _onCompleted = new Subject<(JapaneseSentence sentence, bool isCorrect)>();
    private readonly ReactiveProperty<bool> _onAllBlocksInResult = new ReactiveProperty<bool>();

    public IObservable<MovedBlockInfo> OnBlockMoved => _onBlockMoved;

    public IObservable<(JapaneseSentence sentence, bool isCorrect)> OnCompleted => _onCompleted;

    public IObservable<bool> OnAllBlocksInResult => _onAllBlocksInResult;

    public int GetNBlocks(bool isResult)
    {
        if(!isResult)
            return _blocksPending.Value?.Length ?? 0;

        // Counts result slots, which exclude parasite blocks, so the result side may show fewer
        // elements than pending.
        return _blocksInResult.Count;
    }

    public bool FireCompleteAuto => _fireCompleteAuto;

    public bool PreventFireAutoIfFail => _preventFireAutoIfFail;

    public bool AlwaysFireAuto => _fireCompleteAuto && !_preventFireAutoIfFail;

    public void Init(JapaneseSentence sentence)
    {
        OriginalSentence = sentence;
        _originalBlocks = sentence.GetBlocks().Where(b=>!b.IsEmpty()).ToList();
        _blocks = SuffleBlocks(_originalBlocks);
        InitResultDict();
        PrefilPendingBlocksData();
        _onInitDone.OnNext(Unit.Default);
        _onAllBlocksInResult.Value = false;
    }

    public void Retry()
    {
        ResetBlocks();
    }

    private JapaneseSentenceBlock[] SuffleBlocks(List<JapaneseSentenceBlock> blocks)
    {
        var blocksArray = blocks.ToArray();
        blocksArray.Shuffle();
        return blocksArray;
    }

    private void InitResultDict()
    {
        _blocksInResult.Clear();
        int n = _blocks.Length;
        for (int i = 0; i < n; i++)
        {
            var block = _blocks[i];
            if(block.IsParasite())
                continue;

            // Example: original [A fixed, B, C] shuffled to [C, A, B] gives slots {2:-1, 0:1,
            // 1:-1}; only fixed A starts placed, at its own original position.
            int originalBlockPosition = _originalBlocks.IndexOf(block);
            _blocksInResult[originalBlockPosition] = block.IsFixed()? i: -1;
        }
    }

    private void PrefilPendingBlocksData()
    {
        var result = new List<int>();
        int n = _blocks.Length;
        for (int i = 0; i < n; i++)
        {
            if(!_blocks[i].IsFixed())//may be BLOCKED or FREE
                result.Add(i);
        }
        // For the example above pending is [0, 2], that is C and B; fixed A never enters pending.
        _blocksPending.Value =  result.ToArray();
    }

    public void MoveBlock(int blockIndex, bool autoComfirmIfNeeded =true)
    {
        int newPosition;
        bool isInResult = IsBlockInResult(blockIndex);
        if (isInResult)
        {
            newPosition = RemoveBlockFromResult(blockIndex);
            _onAllBlocksInResult.Value = AreAllBlocksInResult();
        }
        else
        {
            newPosition = AddBlockInResult(blockIndex);

            _onAllBlocksInResult.Value = AreAllBlocksInResult();
            // Auto-confirmation needs both the caller's flag and the manual-validation option
            // being off.
            if (AreAllBlocksInResult() && autoComfirmIfNeeded)
            {
                if (!GameOptions.Instance.ManualValidationForSentenceBlock.Value)
                {
                    ConfirmAnswer();
                }
            }
        }

        // Continuing the example, moving block 2 (B) in fills the lowest empty slot 1, and its
        // pending index is 1, giving info (1, 1, 2, true).
        var info = new MovedBlockInfo(newPosition, GetPendingIndex(blockIndex), blockIndex, isFromPending: !isInResult);
        // No move event when no empty slot was found or the block to remove sat in no slot.
        if(newPosition < 0)
            return;

        _onBlockMoved.OnNext(info);
    }

    public void ConfirmAnswer()
    {
        bool isCorrect = IsResultCorrect();

        ConfirmAnswer(isCorrect,false);
    }


    private void ConfirmAnswer(bool isCorrect, bool didntKnow)
    {

        _onAnswerConfirmed.OnNext((isCorrect,didntKnow));
        // Confirmation always raises OnAnswerConfirmed first; completion follows only under these
        // auto-complete settings.
        if(_fireCompleteAuto && (!_preventFireAutoIfFail || isCorrect))
            _onCompleted.OnNext((OriginalSentence,isCorrect));
    }

    public void TriggerCompleteManually()
    {
        // Completes regardless of the auto-complete settings.
        _onCompleted.OnNext((OriginalSentence,IsResultCorrect()));
    }

    private int GetPendingIndex(int blockIndex)
    {
        int i = 0;
        foreach (int pendingIndex in _blocksPending.Value)
        {
            if (pendingIndex == blockIndex)
                return i;

            i++;
        }

        return -1;
    }

    private int AddBlockInResult(int blockIndex)
    {
        int firstEmptyIndex = GetFirstEmptyPositionInResult();
       if(firstEmptyIndex >= 0)
            _blocksInResult[firstEmptyIndex] = blockIndex;
        return firstEmptyIndex;
    }

    private int GetFirstEmptyPositionInResult()
    {
        // The lowest empty slot key wins, so blocks fill the sentence left to right in the order
        // they are added.
        var firstPair = _blocksInResult.Where(entry=>entry.Value == NoBlockIndex).OrderBy(entry=>entry.Key).Take(1);
        foreach (var keyValuePair in firstPair)
        {
            return keyValuePair.Key;
        }
        

        return -1;
    }

    private int RemoveBlockFromResult(int blockIndex)
    {
        int index = -1;
        foreach (var entry in _blocksInResult)
        {
            if (entry.Value == blockIndex)
            {
                index = entry.Key;
                break;
            }
        }

        if (index == -1)
            return index;

        _blocksInResult[index] = NoBlockIndex;

        return index;
    }

    public JapaneseSentenceBlock GetBlock(int blockIndex)
    {
        if (blockIndex == -1)
            return null;

        if (_blocks == null)
            return null;

        if (_blocks.Length <= blockIndex)
            return null;

        return _blocks[blockIndex];
    }

    public string GetCurrentAnswer()
    {

        var result = new StringBuilder();

        // Ordered by key, which is original sentence order; empty slots add nothing.
        var orderedBlocks = _blocksInResult.OrderBy(pair => pair.Key);
        foreach (var entry in orderedBlocks)
        {
            if (entry.Value != -1)
                result.Append(_blocks[entry.Value].ToString());
        }

        return result.ToString();
    }

    public bool AreAllBlocksInResult()
    {
        if (_blocks == null)
            return false;
        
        int n = _blocks.Length;
        if (n == 0)
            return false;

        // With a non-empty _blocks made only of parasites there are no slots, and All returns
        // true.
        return _blocksInResult.All(b => b.Value != NoBlockIndex);
    }

    public bool IsBlockInResult(int blockIndex)
    {
        return blockIndex >=0 && _blocksInResult.Any(b => b.Value == blockIndex);
    }
    
    /// <summary>
    /// White space is removed on both sides, so spacing differences never make an answer wrong.
    /// </summary>
    public bool IsResultCorrect() =>  GetCurrentAnswer().RemoveAllWhiteSpace() == OriginalSentence.ToString().RemoveAllWhiteSpace();

    public void ResetBlocks(bool isInit = true)
    {
        // Collected into a list first because MoveBlock writes to _blocksInResult, which must not
        // change while it is enumerated. Each collected block is moved back out, leaving only
        // fixed blocks in the result.
        var usedBlocksIndexes = _blocksInResult.Select(entry => entry.Value).Where(blockIndex=>
        {
            var block = GetBlock(blockIndex);
            return block !=null && !block.IsFixed();
        }).ToList();
        
        foreach (int index in usedBlocksIndexes)
        {
            MoveBlock(index);
        }

        if(isInit)
            _onInitDone.OnNext(Unit.Default);
    }

    public void DontKnowAnswer()
    {
        ResetBlocks(false);

        // Walking the original order and filling the lowest empty slot each time puts every
        // movable block at its original position; auto-confirmation is off so the single
        // confirmation below reports didntKnow.
        foreach (JapaneseSentenceBlock block in _originalBlocks)
        {
            int index = GetIndexInPending(block);
            if(index < 0)
                continue;

            MoveBlock(index, false);
        }
        
        ConfirmAnswer(false,true);
    }

    private int GetIndexInPending(JapaneseSentenceBlock block)
    {
        for (int i = 0; i < _blocks.Length; i++)
        {
            // Fixed and parasite blocks always give -1, so they are skipped above.
            if(block.IsFixed() || block.IsParasite())
                continue;

            if (_blocks[i] == block)
                return i;
        }

        return -1;
    }

    public bool IsResultBlockAtCorrectPosition(JapaneseSentenceBlock block, int blockIndex)
    {
        int positionInBuildingSequence = GetBlockPositionInBuildingSentence(blockIndex);
        if(positionInBuildingSequence < 0 || _originalBlocks== null || positionInBuildingSequence >= _originalBlocks.Count)
            return false;

        var originalBlock = _originalBlocks[positionInBuildingSequence];
        // Compared by text, so two blocks with the same text count as correct in either slot.
        return originalBlock.ToString() == block.ToString();
    }

    private int GetBlockPositionInBuildingSentence(int blockIndex)
    {
        foreach (var entry in _blocksInResult)
        {
            if (entry.Value == blockIndex)
                return entry.Key;
        }

        return -1;
    }
}

/// <summary>
/// Describes one move: the result slot filled or vacated, the block's position in the pending array
/// (-1 if absent) and whether it went from pending into the result.
/// </summary>
public class MovedBlockInfo
{
    public int NewPositionInResult { get;  }

    public int OldPositionInPending { get; }

    public int BlockIndex { get;  }

    public bool IsFromPending { get; }

    public int ResultIndex => NewPositionInResult;

    public int PendingIndex => OldPositionInPending;

    public bool HasOriginAndDestination => ResultIndex >= 0 && PendingIndex >= 0;

    public MovedBlockInfo(int newPositionInResult, int oldPositionInPending, int blockIndex, bool isFromPending)
    {
         NewPositionInResult = newPositionInResult;
         OldPositionInPending = oldPositionInPending;
         BlockIndex = blockIndex;
        IsFromPending = isFromPending;

    }
}
