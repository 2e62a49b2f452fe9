/*
 * Applies a random skin on click; the serialized flag decides whether it is saved.
 */
using Tools2D.Skin;
using UITools;

public class SkinRandomButton : BasicButton
{
    [UnityEngine.SerializeField]
    private SkinSavedDataHolder _skinSavedData;

    [UnityEngine.SerializeField]
    private bool _save;
    
    protected override void ClickAction()
    {
        _skinSavedData.SetRandomSkin(_save);
    }
}
