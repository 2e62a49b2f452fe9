using Tools;
using UnityEngine;

namespace Japanese
{
    /// <summary>
    /// The kana selected in the kana chart, shared by the selection buttons and their highlight.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Variables/Kana")]
    public class KanaReactiveVariable : ReactiveVariable<Kana> { }
}
