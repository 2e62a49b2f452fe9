/*
 * Button that opens a tooltip showing a conjugation form category's title and additional info,
 * taken from the parent category container. Start enables the button from each non-null category's
 * HasTooltip flag, so a null value leaves its state unchanged. The tooltip is offset by the
 * button's height and tagged with TooltipTag.
 */
using System;
using Tools;
using Tooltips;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ConjugationFormCategoryTooltipButton : BasicButton
{
    private const string TooltipTag = "ConjugationTitle";
    
    [SerializeField] private TooltipBlueprint _tooltip = null;
    private ConjugationFormCategoryDataContainer _data = null;

    protected override void Start()
    {
        base.Start();

        _data = GetComponentInParent<ConjugationFormCategoryDataContainer>();

        _data.Property.Where(c => c != null).Subscribe(c =>
        {
            Enable(c.HasTooltip);
        }).AddTo(gameObject);
    }

    protected override void ClickAction()
    {
        ConjugationFormCategory category = _data.Property.Value;

        TooltipManager.Instance
            .Create(_tooltip)
            .SetTitle((string)category.Title)
            .SetText((string)category.AdditionalInfo)
            .SetVerticalOffset(gameObject.GetComponent<RectTransform>().rect.height)
            .SetTag(TooltipTag)
            .Show();
    }
}
