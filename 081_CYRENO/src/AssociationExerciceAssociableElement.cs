/*
 * Drives one selectable element of an association exercise. Awake finds the lesson data and the
 * association handler in its parents, and the button and color applier on its own object. It then
 * subscribes to three streams. Button selection is passed on as OnSelected. Association results
 * that involve this element trigger correct or wrong feedback. Each exercise after the current one
 * re-enables the element, recolors it and deselects it. A wrong answer disables the button and
 * shows the wrong color for one second before restoring it.
 */
using System;
using Tools;
using System.Linq;
using UnityEngine;
using UniRx;
using UITools;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(ReactiveSelectableButton))]
[RequireComponent(typeof(GameColorApplier))]
public abstract class AssociationExerciceAssociableElement : MonoBehaviour
{
    readonly Subject<Unit> _onSelected = new Subject<Unit>();

    LessonDataContainer _minigameDataContainer;
    AssociationExerciceAssociationHandler _associationHandler;
    ReactiveSelectableButton _selectableButton;
    GameColorApplier _colorApplier;
    /// <summary>
    /// Set only while the wrong-feedback coroutine runs, so OnEnable can tell a button disabled by
    /// that feedback from one disabled by a correct answer.
    /// </summary>
    bool _wasInWrongFeedbackRoutine;

    public IObservable<Unit> OnSelected => _onSelected;

    public bool IsSelected
    {
        get
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }

            return _selectableButton.IsSelected.Value;
        }
    }

    protected virtual void Awake()
    {
        _minigameDataContainer = GetComponentInParent<LessonDataContainer>();
        _colorApplier = GetComponent<GameColorApplier>();
        _associationHandler = GetComponentInParent<AssociationExerciceAssociationHandler>();
        _selectableButton = GetComponent<ReactiveSelectableButton>();

        _selectableButton.IsSelected
            .Where(isSelected => isSelected)
            .Subscribe(_ =>
            {
                _onSelected.OnNext(Unit.Default);
            })
            .AddTo(gameObject);

        _associationHandler.OnAssociationDone
            .Where(r => r.FlashCardElement == this || r.WordElement == this)
            .Subscribe(OnAssociationDone)
            .AddTo(gameObject);

        _minigameDataContainer.CurrentExercice.SkipLatestValueOnSubscribe().Subscribe(OnExerciceStarted).AddTo(gameObject);
    }

    void OnExerciceStarted(Exercice exercice)
    {
        _selectableButton.Enable();
        _colorApplier.ApplyDefaultColor();
        _selectableButton.Select(false);
    }

    void OnAssociationDone(AssociationExerciceResponse response)
    {
        _selectableButton.Select(false);

        if (!response.IsCorrect)
        {
            StartCoroutine(WrongFeebackRoutine());
            return;
        }
        _selectableButton.Disable();
        _colorApplier.OverrideColor(ColorConstants.Instance.CorrectColor);
    }

    /// <summary>
    /// Deactivating the object stops its coroutines, so a wrong-feedback routine cut short would
    /// leave the button disabled and colored. This restores it, and leaves alone buttons disabled
    /// for correct answers.
    /// </summary>
    private void OnEnable()
    {
        if (_selectableButton.IsDisabled && _wasInWrongFeedbackRoutine)
        {
            _colorApplier.ApplyDefaultColor();
            _selectableButton.Enable();
        }
    }

    IEnumerator WrongFeebackRoutine()
    {
        _wasInWrongFeedbackRoutine = true;
        _selectableButton.Disable();

        _colorApplier.OverrideColor(ColorConstants.Instance.WrongColor);
        yield return new WaitForSeconds(1);
        _colorApplier.ApplyDefaultColor();

        _selectableButton.Enable();
        _wasInWrongFeedbackRoutine = false;
    }
}
