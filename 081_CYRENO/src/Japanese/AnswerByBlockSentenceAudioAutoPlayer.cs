/*
 * Plays a sentence's audio after a confirmed answer. In Start, unless the container fires
 * completion automatically, an answer confirmation whose first tuple item is true starts a
 * coroutine. It waits at least MinDelaySec, then until the parent AudioSource is idle, then plays
 * the ISentenceAudio clip through that source. Init completion or disabling cancels the pending
 * wait.
 */
using System.Collections;
using System.Collections.Generic;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace Japanese
{
    [RequireComponent(typeof(AnswerByBlocksDataContainer))]
    public class AnswerByBlockSentenceAudioAutoPlayer : MonoBehaviour
    {
        private const float MinDelaySec = 0.3f;

        private AudioSource _source;
        private ISentenceAudio _sentenceContainer;

        private void Awake()
        {
            _source = GetComponentInParent<AudioSource>();
            _sentenceContainer = GetComponentInParent<ISentenceAudio>();
        }

        private void Start()
        {
            var container = GetComponent<AnswerByBlocksDataContainer>();
            if (container.FireCompleteAuto) return;
            container.OnAnswerConfirmed.Where(t => t.Item1).Subscribe(_ => OnAllBlocksMovedToResult()).AddTo(gameObject);
            container.OnInitDone.Subscribe(_ => StopAllCoroutines()).AddTo(gameObject);
        }

        private void OnDisable()
        {
            StopAllCoroutines();
            _source.Stop();
        }

        private void OnAllBlocksMovedToResult()
        {
            // Stopping first means repeated confirmations leave only one pending wait, so the
            // sentence is played once.
            StopAllCoroutines();
            StartCoroutine(WaitAudioSourceToBeFinishedBeforeSetNewDialogue());
        }

        private IEnumerator WaitAudioSourceToBeFinishedBeforeSetNewDialogue()
        {
            yield return new WaitForSeconds(MinDelaySec);
            while(_source.isPlaying) yield return null;
            _sentenceContainer.SentenceAudio.PlayAudio(_source);
        }
    }
}
