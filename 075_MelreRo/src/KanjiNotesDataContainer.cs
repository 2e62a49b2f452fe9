using Tools;

namespace MelreRo
{
    /// <summary>
    /// Notes of the current round.
    /// </summary>
    public class KanjiNotesDataContainer : ReactivePropertyDataContainer<IKanjiNote[]>
    {
    }
}
