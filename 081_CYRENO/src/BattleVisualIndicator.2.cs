/*
 * Init sets the sprite of the first child sprite renderer to the star icon. The renderer is looked
 * up on first use and then cached.
 */
using UnityEngine;
using UniRx;

public class BattleVisualIndicator : MonoBehaviour
{
    [SerializeField]
    private BattleStarIconData _iconData;
    
    private SpriteRenderer _renderer;
    private SpriteRenderer Renderer => _renderer ?? (_renderer = GetComponentInChildren<SpriteRenderer>());

    public void Init()
    {
        Renderer.sprite = _iconData.GetStarSprite();
    }
}
