/*
 * Plays each assigned BasicAnimator whenever the kanji in the parent
 * KanjiModelReactiveDataContainer changes, subscribing on enable and dropping the subscription on
 * disable.
 */
using Tools;
using UITools.Animation;
using UniRx;
using UnityEngine;

public class AnimationTriggerOnKanjiDataChanged : MonoBehaviour
{
    [SerializeField]
    BasicAnimator[] _animators;

    [SerializeField]
    bool _skipLastValueOnSubscribe;

    readonly SerialDisposable _disposable = new SerialDisposable();

    void Awake()
    {
        _disposable.AddTo(gameObject);
    }

    void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    void OnEnable()
    {
        var kanjiData = GetComponentInParent<KanjiModelReactiveDataContainer>().Property;

        // When set, enabling does not animate for the kanji already present; only later changes
        // trigger the animators.
        if (_skipLastValueOnSubscribe)
        {
            _disposable.Disposable = kanjiData.SkipLatestValueOnSubscribe()
                                              .Subscribe(_ => Animate());
        }
        else
        {
            _disposable.Disposable = kanjiData.Subscribe(_ => Animate());
        }
    }

    void Animate()
    {
        _animators.ForEach(a => a.Animate());
    }
}
