/*
 * Asset holding one serialized int that GameLifeInitializer uses as the starting life count.
 */
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = Tools.Constants.ScriptableAssetMenuPath + "Minigames/Life Number Data")]
    public class GameLifeNumberData : ScriptableObject
    {
        [SerializeField] private int _maxTrial;

        public int Value => _maxTrial;
    }
}
