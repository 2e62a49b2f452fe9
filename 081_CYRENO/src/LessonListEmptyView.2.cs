/*
 * Shows its content only while the parent container's filtered lesson list is null or empty, and
 * updates whenever that list changes.
 */
using System;
using Tools;
using UnityEngine;
using UniRx;
using UITools;

public class LessonListEmptyView : WidgetWithContent
{
    #region MonoBehaviour
    private void Awake()
    {
        GetComponentInParent<LessonListDataContainer>().LessonList.Subscribe(list =>
        {
            Show(list.IsNullOrEmpty());
        }).AddTo(gameObject);
    }
    #endregion
}
