/*
 * Mirrors the image and colour of the tip held by the nearest parent container, hiding itself when
 * there is no tip or image.
 */
using UITools;
using UniRx;
using UnityEngine;

namespace Tips.Views
{


    public class TipImageView : BasicImage
    {
        private void Start()
        {
            // Bound to the object's lifetime rather than its active state, so a hidden image still
            // hears later tips and can reactivate itself.
            GetComponentInParent<TipDataContainer>().Property.Subscribe(RefreshView)
                .AddTo(gameObject);
            
        }


        private void RefreshView(Tip tip)
        {
            if (tip == null || tip.Image == null)
            {
                gameObject.SetActive(false);
                return;
            } 

            gameObject.SetActive(true);
            SetSprite(tip.Image);
            SetColor(tip.ImageColor);
        }
    }
}
