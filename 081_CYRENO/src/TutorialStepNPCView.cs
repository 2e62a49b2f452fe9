/*
 * Keeps a character skin in sync with the current tutorial step. Whenever the tutorial manager
 * reports a non-null step, the skin is set from the step's NPC character. It is cleared when the
 * step's character is not an NPC tutorial character.
 */
using System;
using Tools;
using Tools2D.Skin;
using UnityEngine;
using Tutorial;
using UniRx;

[RequireComponent(typeof(CharacterSkinDataContainer))]
public class TutorialStepNPCView : MonoBehaviour
{
    private CharacterSkinDataContainer _skinData;

    private void Awake()
    {
        _skinData = GetComponent<CharacterSkinDataContainer>();
    }

    private void Start()
    {
        SingletonFromAsset<TutorialManager>.Instance.CurrentTutorialStep
            .Where(s => s!= null)
            .Subscribe(OnCurrentStepChanged)
            .AddTo(gameObject);
    }

    private void OnCurrentStepChanged(TutorialStep step)
    {
        // The as cast yields null both for other character types and for a missing character, and
        // both lead to a cleared skin.
        var npcCharacter = step.Character as NPCTutorialCharacter;

        if (npcCharacter != null)
        {
            _skinData.SetValue(npcCharacter.Npc.GetSkin());
        }
        else
        {
            _skinData.SetValue(null);
        }
    }
}
