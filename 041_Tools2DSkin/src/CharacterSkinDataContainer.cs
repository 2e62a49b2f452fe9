using Tools;

namespace Tools2D.Skin
{
    /// <summary>
    /// Provide CharacterSkin to all its children.
    /// </summary>
    public class CharacterSkinDataContainer : ReactivePropertyDataContainer<CharacterSkin>
    { 
    }
}
