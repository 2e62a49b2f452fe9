/*
 * Fills a fixed set of child KanaDataContainer slots from the parent's new-kana list. The panel is
 * shown when the list has at least one kana; otherwise the separate no-kana object is shown.
 */
using System.Collections.Generic;
using Japanese;
using Tools;
using UITools;
using UniRx;
using UnityEngine;

public class LessonNewKanaPanelView : WidgetWithContent
{
    [SerializeField] private GameObject _noKanaContent;

    private KanaDataContainer[] _kanaDataContainers;

    private void Awake()
    {
        // Passing true also collects inactive slots, which matters because unused slots get
        // deactivated below.
        _kanaDataContainers = GetComponentsInChildren<KanaDataContainer>(true);
    }

    private void Start()
    {
        GetComponentInParent<LessonNewKanaDataContainer>()
            .NewKanaProperty.Subscribe(OnNewKanaDataChanged)
            .AddTo(gameObject);
    }

    private void OnNewKanaDataChanged(List<Kana> newKanaList)
    {
        if (newKanaList.IsNullOrEmpty())
        {
            ShowKanaPanel(false);
            return;
        }

        ShowKanaPanel(true);

        var index = 0;
        var newKanaCount = newKanaList.Count;

        // Slots are filled in child order. For example, with 5 slots and 3 kana, slots 0–2 receive
        // the kana and slots 3–4 are hidden. Kana beyond the slot count are not shown.
        foreach (var data in _kanaDataContainers)
        {
            if (index < newKanaCount)
            {
                data.gameObject.SetActive(true);
                data.SetValue(newKanaList[index]);
                index++;
            }
            else
            {
                data.gameObject.SetActive(false);
            }
        }
    }

    private void ShowKanaPanel(bool show)
    {
        Show(show);
        _noKanaContent.SetActive(!show);
    }
}
