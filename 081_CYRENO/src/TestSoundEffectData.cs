/*
 * Asset pairing one clip for correct answers with one for wrong answers, chosen by the answer's
 * correctness.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Sounds/Test")]
[System.Obsolete]
public class TestSoundEffectData : ScriptableObject
{
    [SerializeField] private AudioClip _correctAnswer;
    [SerializeField] private AudioClip _wrongAnswer;

    public AudioClip GetAnswerSound(bool isCorrect)
    {
        return isCorrect ? _correctAnswer : _wrongAnswer;
    }
}
