/*
 * Developer console command that starts a tutorial picked by key from a serialized list, or logs
 * every listed key. Process reads the first argument: an empty or null argument array returns a
 * missing-argument code, the list flag logs the keys, and any other value is matched against each
 * tutorial's Key and handed to the manager's StartTutorial, with an unknown key giving a
 * wrong-argument code.
 */
using System.Text;
using DevConsole;
using Tools;
using System.Linq;
using UnityEngine;

namespace Tutorial
{
    /// <summary>
    /// Lauch a specific tutorial, to be used in testing purposes.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Dev Commands/Tutorial Command")]
    public class TutorialCommand : ConsoleCommand
    {
        private const string List = "-list";
        
        // ------ Serialized Fields ------

        [SerializeField]
        private TutorialData[] _tutorialList;


        // ------ Public Properties ------

        public override string Help => CommandWord + " tutorialKey will start the corresponding tutorial.\n"
            + "To see the list of all the tutorials tags: " + CommandWord + " " + List;

        /// <summary>
        /// Consolehelper Implementation, args => [TutorialsKey] will perform the console command.
        /// </summary>
        public override int Process(string[] args)
        {
            if (args.IsNullOrEmpty())
                return ErrorCodes.MissingArgument;

            // Only args[0] is read and extra arguments are ignored. The list flag is checked
            // before the key lookup, so a tutorial whose key equals that flag cannot be started
            // here.
            switch (args[0])
            {
                case List:
                    Debug.Log(GetListLog());
                    return ErrorCodes.OK;
            }

            // FirstOrDefault takes the first match, so when two entries share a key only the
            // earlier one in the list can be started.
            TutorialData tuto
             = _tutorialList.FirstOrDefault(t => t.Key == args[0]);
            if (tuto == null)
            {
                return ErrorCodes.WrongArgument;
            }

            TutorialManager.Instance.StartTutorial(tuto);
            return ErrorCodes.OK;
        }

        private string GetListLog()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("List of tutorials:");
            sb.AppendLine("------------------------");

            foreach (var tuto in _tutorialList)
            {
                sb.AppendLine("\t- " + tuto.Key);
            }

            return sb.ToString();
        }
    }
}
