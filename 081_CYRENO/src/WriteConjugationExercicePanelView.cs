/*
 * Fills the conjugation exercise panel by showing the question form of the entry and preparing the
 * kana keyboard with the expected answer.
 */
using TMPro;
using UnityEngine;

public class WriteConjugationExercicePanelView : LessonExercicePanelView<WriteConjugationFormExercice>
{
    [SerializeField]
    TMP_Text _originFormText;

    [SerializeField]
    VirtualKanaKeyboardKeysInitialiser _keyboardInit;

    [SerializeField]
    FuriganaSaveDataHolder _furiganaSaveData;

    protected override void Init(WriteConjugationFormExercice exercice)
    {
        // The entry's furigana setting decides the first display flag of the question text.
        bool showKanji = _furiganaSaveData.ShouldHaveFurigana(exercice.RelatedEntry);
        _originFormText.text = exercice.ConjugatedEntryQuestion.ToDisplayString(showKanji, false);
        _keyboardInit.Init(exercice.Answer);
    }
}
