/*
 * Reactive holder of one JapaneseCharacter, observed by components such as the audio player.
 */
using Tools;

namespace Japanese
{
    public class JapaneseCharacterDataContainer : ReactivePropertyDataContainer<JapaneseCharacter> { }
}
