/*
 * Asset holding the observable current Language.
 */
using Tools;
using UnityEngine;

namespace Localization
{
    [CreateAssetMenu(menuName = "Scriptables/Localization/Language Variable")]
    public class LanguageVariable : ReactiveVariable<Language>
    {
    }
}
