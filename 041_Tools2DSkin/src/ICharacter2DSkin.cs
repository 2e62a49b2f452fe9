/*
 * Exposes the character skin that an object provides, for skin setters to read.
 */
namespace Tools2D.Skin
{
    public interface ICharacter2DSkin
    {
        CharacterSkin Character2DSkin { get; }
    }
}
