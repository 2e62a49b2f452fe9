/*
 * Singleton, tied to an asset path, that owns the DeveloperConsole. It builds the console from its
 * serialized command assets and forwards each line submitted in its child input field to the
 * console. Other code can also call ProcessCommand directly.
 */
using DevConsole;
using TMPro;
using Tools;
using UnityEngine;

[AssetPath("Singletons/DevConsole")]
public class DevConsoleManager: SingletonFromAsset<DevConsoleManager>
{
    [SerializeField] ConsoleCommand[] _commands;
    
    DeveloperConsole _devConsole;
    TMP_InputField _inputField;

    void Awake()
    {
        _devConsole = new DeveloperConsole(_commands);

        _inputField = GetComponentInChildren<TMP_InputField>(true);
        _inputField.onSubmit.AddListener(OnInputSubmited);
    }

    /// <summary>
    /// The body is empty. Callers use Init only so that DevConsoleManager.Instance gets evaluated.
    /// </summary>
    public void Init()
    {
    }

    void OnDestroy()
    {
        _inputField.onSubmit.RemoveListener(OnInputSubmited);
    }

    void OnInputSubmited(string input)
    {
        ProcessCommand(input);
    }

    public void ProcessCommand(string command)
    {
        _devConsole.ProcessCommand(command);
    }
}
