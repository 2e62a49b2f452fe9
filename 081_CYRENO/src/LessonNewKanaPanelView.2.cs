/*
 * Displays the lesson's new kana in child KanaDataContainers, and swaps to a separate no-kana
 * object when the list is null or empty. Children are collected once in Awake, inactive ones
 * included, so hidden slots can be reused.
 */
using Japanese;
using Tools;
using UITools;
using UnityEngine;
using UniRx;

public class LessonNewKanaPanelView : WidgetWithContent
{
    [SerializeField]
    private GameObject _noKanaContent;

    private KanaDataContainer[] _kanaDataContainers;

    private void Awake()
    {
        _kanaDataContainers = GetComponentsInChildren<KanaDataContainer>(true);
    }

    private void Start()
    {
        GetComponentInParent<LessonNewKanaDataContainer>().NewKanaProperty.Subscribe(OnNewKanaDataChanged)
            .AddTo(gameObject);
    }

    private void OnNewKanaDataChanged(System.Collections.Generic.List<Kana> newKanaList)
    {
        if (newKanaList.IsNullOrEmpty())
        {
            ShowKanaPanel(false);

            return;
        }
        
        ShowKanaPanel(true);

        int i = 0;
        var count = newKanaList.Count;
        // Slots are filled in child order. Surplus slots are deactivated, and kana beyond the slot
        // count are not shown. For example, 2 kana with 4 slots fills 2 and hides 2.
        foreach (var kanaData in _kanaDataContainers)
        {
            if (i < count)
            {
                kanaData.gameObject.SetActive(true);
                kanaData.SetValue(newKanaList[i]);
                i++;
            }
            else
            {
                kanaData.gameObject.SetActive(false);
            }
        }
    }

    private void ShowKanaPanel(bool show)
    {
        Show(show);
        _noKanaContent.SetActive(!show);
    }
}
