/*
 * Creatable asset holding an array of focus test types.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Focus Test/Type List")]
public class FocusTestTypeArrayDataHolder : StaticDataHolder<FocusTestType[]>
{
}
