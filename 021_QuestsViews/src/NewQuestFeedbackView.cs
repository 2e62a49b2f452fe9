/*
 * Pops a micro message each time the save data reports a started quest. ShowFeedback creates the
 * message from the blueprint through the MicroMessageManager singleton. It chains the quest title,
 * the color, the sound and the quest icon onto it before calling Show.
 */
using MicroMessages;
using TextTools;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quests.Views
{
    public class NewQuestFeedbackView : MonoBehaviour
    {
        [SerializeField] private GameText _feedbackMessage;

        [SerializeField] private MicroMessageBlueprint _microMessage;

        [SerializeField] private QuestSaveDataHolder _savedData;

        [SerializeField] private GameSound _featureUnlockedSound;

        [SerializeField] private Color _color;

        [SerializeField] private QuestIcons _icons;

        private void Start()
        {
            _savedData.OnQuestStarted.Subscribe(ShowFeedback).AddTo(gameObject);
        }

        private void ShowFeedback(Quest quest)
        {
            MonoSingleton<MicroMessageManager>
                .Instance
                .Create(_microMessage)
                .SetText(GetText(quest))
                .SetTextColor(_color)
                .SetSound(_featureUnlockedSound)
                .SetImage(_icons.GetQuestIcon(quest))
                .Show(3);
        }

        private string GetText(Quest quest)
        {
            // The title is converted to a string and passed through RemoveAllStyles and
            // RemoveAllColors, so the message text carries only what the chain sets.
            return quest.Title.ToString().RemoveAllStyles().RemoveAllColors();
        }
    }
}
