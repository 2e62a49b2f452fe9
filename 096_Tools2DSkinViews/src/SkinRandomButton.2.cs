/*
 * Button that asks the assigned saved-skin holder for a random skin, passing the _save flag.
 */
using Tools2D.Skin;
using UITools;
using UnityEngine;

public class SkinRandomButton : BasicButton
{
    [SerializeField] private SkinSavedDataHolder _skinSavedData;
    [SerializeField] private bool _save;
    protected override void ClickAction()
    {
        _skinSavedData.SetRandomSkin(_save);
    }
}
