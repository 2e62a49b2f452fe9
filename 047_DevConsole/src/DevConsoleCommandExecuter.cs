/*
 * Lets a triggerable scene object run a console command by joining the command's word and the
 * serialized argument string with a space and submitting that line to the console manager.
 */
using DevConsole;
using Tools;
using UnityEngine;

namespace DevConsole
{
    internal sealed class DevConsoleCommandExecuter : MonoBehaviour, ITriggerable
    {
        [SerializeField] ConsoleCommand _command;
        [SerializeField] string _args;
        
        
        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            var fullCommand = _command.CommandWord+" "+_args;
            DevConsoleManager.Instance.ProcessCommand(fullCommand);
        }
    }
}
