/*
 * On Init, sets the child sprite renderer to the star icon, looking the renderer up on first use
 * and caching it.
 */
using UnityEngine;

public class BattleVisualIndicator : MonoBehaviour
{
	[SerializeField]
	private BattleStarIconData _iconData;

	private SpriteRenderer _renderer;

	private SpriteRenderer Renderer
	{
		get
		{
			if (!(_renderer != null))
			{
				return _renderer = GetComponentInChildren<SpriteRenderer>();
			}
			return _renderer;
		}
	}

	public void Init()
	{
		Renderer.sprite = _iconData.GetStarSprite();
	}
}
