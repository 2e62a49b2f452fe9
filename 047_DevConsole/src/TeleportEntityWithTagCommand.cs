/*
 * Command asset that moves the first active object carrying the inspector-chosen tag to the world
 * position given by its first two arguments.
 */
using UnityEngine;

namespace DevConsole
{
    [CreateAssetMenu(menuName = "Scriptables/Dev Commands/TeleportCommand")]
    public class TeleportEntityWithTagCommand : ConsoleCommand
    {
        [SerializeField]
        [Tools.TagSelector] 
        private string _tag;
        
        public override string Help => $"{CommandWord} X Y will teleport at the (X,Y) position of the world";
        public override int Process(string[] args)
        {
            // Fewer than two arguments, or a null array, returns MissingArgument. Any arguments
            // after the second are ignored.
            if (args is not { Length: >= 2 })
            {
                return ErrorCodes.MissingArgument;
            }

            // Both coordinates must parse as floats, otherwise WrongArgument is returned. Parsing
            // uses the current culture's number format.
            if (!float.TryParse(args[0], out var x))
            {
                return ErrorCodes.WrongArgument;
            }
                
            if(!float.TryParse(args[1], out var y))
            {
                return ErrorCodes.WrongArgument;
            }
                
            var targetGo = GameObject.FindGameObjectWithTag(_tag);
            // Keeps the object's current z. For args ["3","-2.5"] the new position is (3, -2.5,
            // z).
            var newPosition = new Vector3(x, y, targetGo.transform.position.z);
            targetGo.transform.position = newPosition;
                
            return ErrorCodes.OK;
        }
    }
}
