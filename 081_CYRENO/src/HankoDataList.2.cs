/*
 * Asset holding an array of HankoData through the generic StaticDataHolder base.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Hanko/Hanko Data List")]
public class HankoDataList : StaticDataHolder<HankoData[]>
{
}
