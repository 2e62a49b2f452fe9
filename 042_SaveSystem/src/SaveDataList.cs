using Tools;
using UnityEngine;

namespace SaveSystem
{
    /// <summary>
    /// The save-data assets of the game: SaveManager loads each of them from a slot, and the
    /// save views watch them all.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Save/Save Data List")]
    public class SaveDataList : StaticDataHolder<BasicSaveData[]>
    {

    }
}
