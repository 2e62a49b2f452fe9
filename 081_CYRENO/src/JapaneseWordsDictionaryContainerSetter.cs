/*
 * Registers the serialized dictionaries with the singleton container in Awake and keeps this
 * object alive across scene loads.
 */
using UnityEngine;

public class JapaneseWordsDictionaryContainerSetter : MonoBehaviour
{
    [SerializeField]
    private JapaneseWordsDictionaries _dictionaries;
    private JapaneseWordsDictionariesSingletonContainer _container;

    private void Awake()
    {
        DontDestroyOnLoad(this);
        _container = JapaneseWordsDictionariesSingletonContainer.Instance;
        _container.SetDictionaries(_dictionaries);
    }
}
