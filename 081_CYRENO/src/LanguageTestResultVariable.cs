/*
 * Shared asset that holds a test result components can set and observe.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Variables/Language Test Result")]
public class LanguageTestResultVariable : ReactiveVariable<LanguageTestResult>
{
}
