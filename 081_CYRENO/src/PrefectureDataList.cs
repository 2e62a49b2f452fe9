/*
 * Lists every prefecture. Get returns the first prefecture whose Index matches, or null when none
 * does.
 */
using System.Linq;
using Tools;
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Scriptables/Geography/Prefecture List")]
public class PrefectureDataList : StaticDataHolder<PrefectureData[]>
{
    public PrefectureData Get(int index) => Value.FirstOrDefault(p => p.Index == index);
}
