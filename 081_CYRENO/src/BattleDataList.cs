/*
 * Finds a battle in the stored array by key, or returns null when none matches.
 */
using System.Linq;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Battle/Battle List")]
public class BattleDataList : StaticDataHolder<BattleData[]>
{
    public BattleData Get(string key)
    {
        return Value.FirstOrDefault(b => b.Key == key);
    }

}
