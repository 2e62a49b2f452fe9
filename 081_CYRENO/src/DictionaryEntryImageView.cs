/*
 * Copies the image of the parent container's entry into the required Image. The Image is disabled
 * when there is no entry or the entry has no image, and the whole GameObject can optionally be
 * deactivated as well.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

[RequireComponent(typeof(Image))]
public class DictionaryEntryImageView : MonoBehaviour
{
    [SerializeField] private bool _disableObjectIfEmpty;

    void Start()
    {
        var image = GetComponent<Image>();
        GetComponentInParent<DictionaryEntryDataContainer>()
            .Property
            .Select(e => e != null ? e.Image : null)
            .Subscribe(wordImage =>
            {
                image.enabled = wordImage != null;
                if (_disableObjectIfEmpty)
                {
                    image.gameObject.SetActive(wordImage != null);
                }
                image.sprite = wordImage;
            })
            .AddTo(gameObject);
    }

}
