/*
 * Lets a tutorial step's speaker be an NPC, and shows that NPC's skin while the step is active. A
 * view listens to the tutorial manager's current step and copies the skin of an NPC character into
 * its sibling skin container.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using Tutorial;
using Tools2D.NPC;
using Tools2D.Walk;
using Tools2D.Skin;
using Localization;
using Unit = UniRx.Unit;
using System;
using MVVM;

[CreateAssetMenu(menuName = "Scriptables/Tutorial/NPC Character")]
public class NPCTutorialCharacter : TutorialCharacter
{
    [SerializeField] private NPCData _npc = default;

    public NPCData Npc => _npc;
}

[RequireComponent(typeof(CharacterSkinDataContainer))]
public class TutorialStepNPCView : MonoBehaviour
{
    private CharacterSkinDataContainer _skinData;

    private void Awake() => _skinData = GetComponent<CharacterSkinDataContainer>();

    private void Start()
    {
        // Null steps are filtered out, so the skin is kept when there is no current step.
        Tools.SingletonFromAsset<TutorialManager>.Instance.CurrentTutorialStep
            .Where(s => s != null)
            .Subscribe(OnCurrentStepChanged)
            .AddTo(gameObject);
    }

    private void OnCurrentStepChanged(TutorialStep step)
    {
        if (step.Character is NPCTutorialCharacter tutChar)
        {
            // The skin is written with notify off, so listeners on the container are not told
            // about this change.
            _skinData.SetValue(tutChar.Npc.GetSkin(), notify: false);
        }
        else
        {
            // Any step whose character is not an NPC clears the skin.
            _skinData.SetValue(null, notify: false);
        }
    }
}
