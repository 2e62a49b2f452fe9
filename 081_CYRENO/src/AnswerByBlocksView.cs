/*
 * Shows a block-ordering answer: Init passes the answer's sentence blocks to the serialized data
 * container and keeps its sentence audio for ISentenceAudio readers.
 */
using Tools.Interfaces;
using UnityEngine;

public class AnswerByBlocksView : TestAnswerView<QuestionAnswerByBlocks>, ISentenceAudio
{
    [SerializeField] private AnswerByBlocksDataContainer _data;

    private IPlayableAudio _sentenceAudio;
    public IPlayableAudio SentenceAudio => _sentenceAudio;

    protected override void Init(QuestionAnswerByBlocks answer)
    {
        _data.Init(answer.SentenceByBlocks);
        _sentenceAudio = answer.SentenceAudio;
    }
}
