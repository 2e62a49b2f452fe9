/*
 * Decides how many optional keys the battle's virtual kana keyboard gets, based on the battle's
 * prefecture and group maximum. It combines the two values into one weight and maps that weight to
 * a number of extra keys through fixed thresholds.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class BattleVirtualKanaKeyboardKeysInitialiser : VirtualKanaKeyboardKeysInitialiser
{
    private BattleDataContainer _battleData;

    void Awake()
    {
        _battleData = GetComponentInParent<BattleDataContainer>();
    }

    protected override int GetNumberOfOptionalKeys()
    {
        var battleData = _battleData.BattleData;
        var weigth = GetWeight(battleData.Prefecture, battleData.GroupMax);
        var additionalWords = GetAdditionalWords(weigth);
        // Two keys are always added. For example, prefecture 1 and GroupMax 7 give weight 207,
        // which maps to 3 extra keys, so 5 in total.
        return 2 + additionalWords;
    }

    private int GetWeight(int prefecture, int group)
    {
        return (prefecture + 1) * 100 + group;
    }

    private int GetAdditionalWords(int weight)
    {
        if (weight < 100) return 0;
        if (weight < 200) return 1;
        if (weight < 205) return 2;
        if (weight < 210) return 3;
        if (weight < 215) return 4;
        if (weight < 220) return 5;
        if (weight < 300) return 6;
        if (weight < 305) return 7;
        if (weight < 310) return 8;
        if (weight < 315) return 9;
        // Any weight of 315 or more gives 99 extra keys.
        return 99;
    }
}
