/*
 * Shows the current prefecture's map highlight sprite on this image. It hides the image when there
 * is no prefecture or the prefecture has no highlight.
 */
using UITools;
using UniRx;
using UnityEngine;

public class PrefectureHighlighterOnMap : BasicImage
{
    [SerializeField] private PrefectureDataReactiveDataHolder _currentPrefecture;
    
    private void Start()
    {
        _currentPrefecture.Property
            .Subscribe(OnCurrentPrefectureChanged)
            .AddTo(gameObject);
    }

    private void OnCurrentPrefectureChanged(PrefectureData prefecture)
    {
        // In the hidden case the sprite is not touched, so the previous highlight stays assigned
        // but is invisible.
        if(prefecture == null || prefecture.MapHighlight == null)
        {
            SetEnable(false);
            return;
        }
        SetEnable(true);
        SetSprite(prefecture.MapHighlight);
    }
}
