using Tools;

namespace Japanese
{
    /// <summary>
    /// Holds the currently selected kana as a reactive property.
    /// </summary>
    public class KanaDataContainer : ReactivePropertyDataContainer<Kana> { }
}
