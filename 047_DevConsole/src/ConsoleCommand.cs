/*
 * Base asset for console commands: the trigger word is set in the inspector, and subclasses supply
 * the help text and the argument processing.
 */
using UnityEngine;

namespace DevConsole
{
    public abstract class ConsoleCommand : ScriptableObject, IConsoleCommand
    {
        [SerializeField] string _command;
        public abstract string Help { get; }

        public abstract int Process(string[] args);

        public string CommandWord => _command;

        protected void Log(string message) => Debug.Log(message);
    }
}
