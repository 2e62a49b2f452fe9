/*
 * Lazily created global holder for one JapaneseWordsDictionaries value; Data stays null until
 * SetDictionaries is called.
 */
using UnityEngine;

public class JapaneseWordsDictionariesSingletonContainer
{
    private static JapaneseWordsDictionariesSingletonContainer _instance;
    private JapaneseWordsDictionaries _dictionaries;
    public static JapaneseWordsDictionariesSingletonContainer Instance => _instance ?? (_instance = new JapaneseWordsDictionariesSingletonContainer());
    public JapaneseWordsDictionaries Data => _dictionaries;

    /// <summary>
    /// Each call replaces the stored dictionaries, so Data returns the latest one.
    /// </summary>
    public void SetDictionaries(JapaneseWordsDictionaries dictionaries)
    {
        _dictionaries = dictionaries;
    }
}
