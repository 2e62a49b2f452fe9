/*
 * Keeps a history of submitted console lines and lets two input actions cycle it into the console
 * input field. Submissions are appended to an in-memory list. The list is loaded from LocalPrefs
 * in Awake and saved on destroy as a single separator-joined string. The shared index marks the
 * entry shown, and Count means "past the end". Stepping from that position with next wraps to the
 * first entry, and stepping with previous goes to the last entry.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.InputSystem;

namespace DevConsole
{
    public class DevConsoleCommandsHistoryHandler : MonoBehaviour
    {
        private const string CommandHistoryKey = "devConsoleCommandHistory";
        private const int MaxCommands = 5;
        private const char Separator = ';';

        [SerializeField] TMP_InputField _devConsoleInputField;
        [SerializeField] InputAction _previousCommand;
        [SerializeField] InputAction _nextCommand;
        
        List<string> _lastCommands = new List<string>();

        int _currentCommandIndex = -1;
        private void Awake()
        {
            // Replaces any inspector value with the first TMP_InputField found in children,
            // inactive ones included.
            _devConsoleInputField = GetComponentInChildren<TMP_InputField>(true);
            _devConsoleInputField.onSubmit.AddListener(OnInputSubmited);
            _lastCommands = LoadLastCommands();

            // Starts one past the last entry, so the first "previous" press lands on the newest
            // command.
            _currentCommandIndex = _lastCommands.Count;
        }

        private void OnDestroy()
        {
            _devConsoleInputField.onSubmit.RemoveListener(OnInputSubmited);
            SaveLastCommands(_lastCommands);
        }

        private void OnEnable()
        {
            _nextCommand.Enable();
            _previousCommand.Enable();
        }
        
        private void OnDisable()
        {
            _nextCommand.Disable();
            _previousCommand.Disable();
        }

        private void Update()
        {
            // Wraps forward. With history ["a","b"] and index 2, next gives 3, which is at least
            // Count, so it becomes 0 and "a" is shown.
            if (_nextCommand.WasPressedThisFrame())
            {
                _currentCommandIndex++;

                if (_currentCommandIndex >= _lastCommands.Count)
                {
                    _currentCommandIndex = 0;
                }
                
                SetCurrentCommandOnInput();
            }

            if (_previousCommand.WasPressedThisFrame())
            {
                // Wraps backward. With history ["a","b"] and index 0, previous gives -1, which
                // becomes Count-1 = 1, so "b" is shown. With an empty list the result stays -1.
                _currentCommandIndex--;

                if (_currentCommandIndex < 0)
                {
                    _currentCommandIndex = _lastCommands.Count - 1;
                }
                
                SetCurrentCommandOnInput();
            }
        }

        void OnInputSubmited(string input)
        {
            _lastCommands.Add(input);
            // Resets browsing to past the end after every submission, so the next "previous" press
            // shows the line just entered.
            _currentCommandIndex = _lastCommands.Count;
        }

        private void SetCurrentCommandOnInput()
        {
            // Covers an empty history, where both wrap branches leave the index at 0 or -1. In
            // that case the field is cleared instead of being indexed.
            if (_currentCommandIndex < 0 || _lastCommands.Count == 0)
            {
                _devConsoleInputField.text = "";
                return;
            }

            string command = _lastCommands[_currentCommandIndex];
            _devConsoleInputField.text = command;
        }

        public List<string> LoadLastCommands()
        {
            if (!LocalPrefs.Instance.HasKey(CommandHistoryKey))
            {
                return new List<string>();
            }
            string historyString = LocalPrefs.Instance.GetString(CommandHistoryKey);
            // Splitting the stored string on ';' rebuilds the list in its saved order.
            return historyString.Split(Separator).ToList();
        }

        public void SaveLastCommands(List<string> lastCommands)
        {
            // Only the entries returned by GetLastNElements with MaxCommands (5) are persisted.
            var lastNCommands = lastCommands.GetLastNElements(MaxCommands);
            var historyString = string.Join(Separator.ToString(), lastNCommands);

            LocalPrefs.Instance.SetString(CommandHistoryKey, historyString);
        }
    }
}
