/*
 * Shows the icon and material that the library gives for the status of the nearest parent
 * ILearningStatus, resolved on each enable.
 */
using UITools;
using UnityEngine;

public class LearningStatusImageView : BasicImage
{
    [SerializeField] private LearningStatusDataLibrary _library;

    private void OnEnable()
    {
        var data = _library.GetData(GetComponentInParent<ILearningStatus>().LearningStatus);
        if (data == null)
        {
            // A status with no library entry clears the sprite and hides the image.
            SetSprite(null);
            SetEnable(false);
            return;
        }
        // A null icon hides the image, but the sprite and material are still assigned.
        SetEnable(data.Icon != null);
        SetSprite(data.Icon);
        SetMaterial(data.Material);
    }
}
