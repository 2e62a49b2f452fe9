/*
 * Holds the star icon for battle results. It hands the icon out either as a sprite or as an emoji
 * string built by TextTools.SpriteUtils.GetSprite from its name. Only the gold icon is configured,
 * and every lookup returns it.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Battle/Battle Icons")]
public class BattleStarIconData : ScriptableObject
{
    [SerializeField]
    private IconPerLevel _goldIcon;

    public Sprite GetStarSprite()
    {
        return GetIcon().Icon;
    }

    public string GetStarEmojiString()
    {
        return TextTools.SpriteUtils.GetSprite(GetIcon().EmojiName);
    }

    private IconPerLevel GetIcon()
    {
        return _goldIcon;
    }

    [System.Serializable]
    private class IconPerLevel
    {
        public Sprite Icon;
        public string EmojiName;
    }
}
