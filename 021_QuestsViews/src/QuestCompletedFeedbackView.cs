/*
 * Pops a micro message each time the save data reports a completed quest. ShowFeedback builds it
 * the same way as the started-quest message, through the MicroMessageManager singleton, with
 * color, sound and the quest icon. The text here starts with the _feedbackMessage label.
 */
using MicroMessages;
using TextTools;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quests.Views
{
    public class QuestCompletedFeedbackView : MonoBehaviour
    {
        [SerializeField] private GameText _feedbackMessage;

        [SerializeField] private MicroMessageBlueprint _microMessage;

        [SerializeField] private QuestSaveDataHolder _savedData;

        [SerializeField] private GameSound _featureUnlockedSound;

        [SerializeField] private Color _color;

        [SerializeField] private QuestIcons _icons;

        private void Start()
        {
            _savedData.OnQuestCompleted.Subscribe(ShowFeedback).AddTo(gameObject);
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
            // The label and the quest title are joined by string concatenation with a <br> tag
            // between them. The whole string then passes through RemoveAllStyles and
            // RemoveAllColors.
            var text = _feedbackMessage + "<br>" + quest.Title;
            return text.RemoveAllStyles().RemoveAllColors();
        }
    }
}
