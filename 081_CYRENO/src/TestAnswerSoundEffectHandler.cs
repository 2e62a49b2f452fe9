/*
 * Plays a correct or wrong answer sound on its own AudioSource for every non-null answer from the
 * parent TestDataContainer.
 */
using UniRx;
using UnityEngine;
using Tools;

[RequireComponent(typeof(AudioSource))]
public class TestAnswerSoundEffectHandler : MonoBehaviour
{
    public TestAnswerSoundEffectHandler()
    {
    }
    [SerializeField]
    private TestSoundEffectData _soundEffectData;
    private TestDataContainer _testData;
    private AudioSource _audioSource;

    void Awake()
    {
        _audioSource = GetComponent<AudioSource>();

        _testData = GetComponentInParent<TestDataContainer>();
    }

    void Start()
    {
        // Unlike the answer audio player, this does not filter on DisplayResult, so hidden results
        // still get a sound.
        _testData.LastAnswer
            .Where(answer => answer != null)
            .Subscribe((TestAnswer answer) => OnAnswer(answer.IsCorrect))
            .AddTo(gameObject);
    }

    private void OnAnswer(bool isCorrect)
    {
        // The clip is picked from the serialized sound data by correctness.
        _audioSource.PlayIfPossible(_soundEffectData.GetAnswerSound(isCorrect), 1f, true);
    }
}
