/*
 * Works out how many optional keys the battle's virtual kana keyboard gets, from the prefecture
 * and the group maximum in the battle data. The data container is looked up on a parent object in
 * Awake, so GetNumberOfOptionalKeys relies on Awake having already run.
 */
using UnityEngine;

public class BattleVirtualKanaKeyboardKeysInitialiser : VirtualKanaKeyboardKeysInitialiser
{
    private BattleDataContainer _battleData;

    private void Awake()
    {
        _battleData = GetComponentInParent<BattleDataContainer>();
    }

    protected override int GetNumberOfOptionalKeys()
    {
        var data = _battleData.BattleData;
        var weight = GetWeight(data.Prefecture, data.GroupMax);
        
        // Two keys are always present, and the weight adds more. For example, a weight of 207
        // falls in the 205 to 209 band and adds 3, giving 5 keys.
        return 2 + GetAdditionalWords(weight);
    }

    private int GetWeight(int prefecture, int group)
    {
        // The prefecture sets the hundreds and the group is added on top: prefecture 1 with group
        // 7 gives 2 * 100 + 7 = 207.
        return (prefecture + 1) * 100 + group;
    }

    private int GetAdditionalWords(int weight)
    {
        if (weight < 100)
        {
            return 0;
        }
        if (weight < 200)
        {
            return 1;
        }
        if (weight < 205)
        {
            return 2;
        }
        if (weight < 210)
        {
            return 3;
        }
        if (weight < 215)
        {
            return 4;
        }
        if (weight < 220)
        {
            return 5;
        }
        if (weight < 300)
        {
            return 6;
        }
        if (weight < 305)
        {
            return 7;
        }
        if (weight < 310)
        {
            return 8;
        }
        if (weight < 315)
        {
            return 9;
        }

        // Any weight of 315 or more falls through every band and returns 99.
        return 99;
    }
}
