/*
 * Shows the next-question button when an answer arrives with DisplayNextButton set. It hides the
 * button whenever the current question changes, even to null, because that subscription has no
 * null filter.
 */
using UITools;
using UniRx;
using UnityEngine;

public class NextQuestionButtonDisplayer : MonoBehaviour
{
    [SerializeField] private NextQuestionButton _button;

    private void Start()
    {
        TestDataContainer testData = GetComponentInParent<TestDataContainer>();
        testData.LastAnswer.Where(answer => answer != null && answer.DisplayNextButton).Subscribe(_ => Show(true)).AddTo(gameObject);
        testData.CurrentQuestion.Subscribe(_ => Show(false)).AddTo(gameObject);
    }

    private void Show(bool show)
    {
        _button.gameObject.SetActive(show);
    }
}
