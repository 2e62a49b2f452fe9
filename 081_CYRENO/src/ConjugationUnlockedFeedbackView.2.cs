/*
 * Shows a short on-screen message with a sound whenever conjugation forms are unlocked. Unlock
 * events from the saved data are gathered per frame, so several unlocks in one frame produce a
 * single message. A single form gets the single-form text with the form and its type appended,
 * while two or more get the generic multiple-unlock text.
 */
using System.Collections.Generic;
using MicroMessages;
using Tools;
using UniRx;
using UnityEngine;

public class ConjugationUnlockedFeedbackView : MonoBehaviour
{
    [SerializeField]
    private MicroMessageBlueprint _microMessage;
    [SerializeField]
    private ConjugationSaveDataHolder _savedData;
    [SerializeField]
    private GameSound _featureUnlockedSound;
    [SerializeField]
    private Color _color;

    [SerializeField]
    private GameText _singleConjugationTextUnlocked;
    [SerializeField]
    private GameText _multipleConjugationTextUnlocked;

    private void Start()
    {
       // BatchFrame collects every unlock emitted up to the end of the frame into one list. Where
       // drops frames that produced nothing, and AddTo ends the subscription together with this
       // game object.
       _savedData.OnUnlocked
            .BatchFrame(1, FrameCountType.EndOfFrame)
            .Where(list => list.Count > 0)
            .Subscribe(ShowFeedback)
            .AddTo(gameObject);
    }

    private void ShowFeedback(IList<UnlockableConjugationForm> conjugationForms)
    {
        MonoSingleton<MicroMessageManager>.Instance.Create(_microMessage)
            .SetText(GetText(conjugationForms))
            .SetTextColor(_color)
            .SetSound(_featureUnlockedSound)
            .Show(1.5f);
    }

    private string GetText(IList<UnlockableConjugationForm> conjugationForms)
    {
        // A batch can hold one form or several; only the one-form case gets per-form details.
        if (conjugationForms.Count == 1)
        {
            return ReturnSingleFormText(conjugationForms[0]);
        }
        return (string)_multipleConjugationTextUnlocked;
    }

    private string ReturnSingleFormText(UnlockableConjugationForm conjugationForm)
    {
        GameText unlockedTextParsed = _singleConjugationTextUnlocked;
        // The result has the shape: text, then a line break, then "(" with the form's full text,
        // another line break, the conjugable type name and ")".
        return (string)unlockedTextParsed + "<br>(" + conjugationForm.Form.FullText + "<br>" + conjugationForm.ConjugableType.Name + ")";
    }
}
