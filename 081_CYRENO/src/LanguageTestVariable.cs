/*
 * Asset menu entry for a runtime variable holding a language test.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Variables/Language Test")]
public class LanguageTestVariable : RuntimeVariable<LanguageTest>
{
}
