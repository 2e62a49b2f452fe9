using Tools;
using UnityEngine;

namespace NinjaKana
{
    /// <summary>
    /// The kunai now flying, shared by the generator that adds them and the pieces that aim at,
    /// clear or watch them.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Ninja Kana/Kunai Collection")]
    public class KunaiCollectionReactiveDataHolder : ReactiveCollectionVariable<KunaiHandler>
    {
    }
}
