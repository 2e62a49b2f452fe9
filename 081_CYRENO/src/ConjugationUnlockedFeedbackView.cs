/*
 * Shows one short message when conjugation forms are unlocked. It subscribes to the save holder's
 * unlock stream, gathers every unlock raised within a frame into one list, and builds the message
 * from that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using Tools;
using MicroMessages;
using Unit = UniRx.Unit;

public class ConjugationUnlockedFeedbackView : MonoBehaviour
{
    [SerializeField] private MicroMessageBlueprint _microMessage = default;
    [SerializeField] private ConjugationSaveDataHolder _savedData = default;
    [SerializeField] private GameSound _featureUnlockedSound = default;
    [SerializeField] private Color _color = default;
    [SerializeField] private GameText _singleConjugationTextUnlocked = default;
    [SerializeField] private GameText _multipleConjugationTextUnlocked = default;


    void Start()
    {
        // BatchFrame collects the unlocks until the end of the frame. Unlocking several forms at
        // once therefore shows a single message, and empty batches are dropped.
        _savedData.OnUnlocked
            .BatchFrame(1, FrameCountType.EndOfFrame)
            .Where(list => list.Count > 0)
            .Subscribe(ShowFeedback)
            .AddTo(gameObject);
    }

    private void ShowFeedback(IList<UnlockableConjugationForm> conjugationForms)
    {
        MonoSingleton<MicroMessageManager>.Instance
            .Create(_microMessage)
            .SetText(GetText(conjugationForms))
            .SetTextColor(_color)
            .SetSound(_featureUnlockedSound)
            .Show(1.5f);
    }

    private string GetText(IList<UnlockableConjugationForm> conjugationForms)
    {
        // A single form gets a detailed text. Two or more forms get the generic multiple-unlock
        // text, which does not name the forms.
        if (conjugationForms.Count == 1) return ReturnSingleFormText(conjugationForms[0]);

        return _multipleConjugationTextUnlocked;

    }

    private string ReturnSingleFormText(UnlockableConjugationForm conjugationForm)
    {
        // Puts the form's full text and its conjugable type's name in parentheses on separate
        // lines, using <br> line breaks.
        return _singleConjugationTextUnlocked + 
            "<br>(" +
            conjugationForm.Form.FullText +
            "<br>" +
            conjugationForm.ConjugableType.Name +
            ")";
    }
}
