/*
 * Developer console command that loads a minigame's scene as an additional scene, chosen by key,
 * or prints all known keys when given -list. It returns console codes: missing argument when there
 * are no arguments, wrong argument for an unknown key, and OK otherwise.
 */
using DevConsole;
using SceneTools;
using System.Text;
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = Tools.Constants.ScriptableAssetMenuPath + "Dev Commands/Start minigame")]
    public class StartMinigameCommand : ConsoleCommand
    {
        private const string ListArg = "-list";
        [SerializeField] private MinigameDataList _minigames;

        /// <summary>
        /// Holds the current load subscription. Assigning a new load disposes the previous
        /// subscription.
        /// </summary>
        private readonly SerialDisposable _disposable = new SerialDisposable();

        public override string Help => new StringBuilder()
            .AppendLine("Start a given minigame.")
            .AppendLine($"Ex: {CommandWord} key.")
            .AppendLine($"To check the list of minigames do: {CommandWord} {ListArg}")
            .ToString();

        public override int Process(string[] args)
        {
            if (args.IsNullOrEmpty())
            {
                return ErrorCodes.MissingArgument;
            }

            // Only the first argument is read; any others are ignored.
            string name = args[0];

            // The list argument prints the minigames and returns success without loading anything.
            if (args[0] == ListArg)
            {
                Log(GetMinigames());
                return ErrorCodes.OK;
            }

            // The key must match exactly, including letter case.
            MinigameData minigame = _minigames.Get(name);

            if (minigame != null)
            {
                // Loading begins on subscribe, and the subscription is kept in the serial
                // disposable.
                _disposable.Disposable = AdditionalSceneLoader.Instance.LoadAdditionalScene(minigame.ScenePath, true, true).Subscribe();

                return ErrorCodes.OK;
            }

            return ErrorCodes.WrongArgument;
        }

        private string GetMinigames()
        {
            var builder = new StringBuilder();
            builder.AppendLine("List of minigames:");
            builder.AppendLine("------------------------");

            // Output is a header, a dashed separator, then each key on its own tab-indented line.
            foreach (MinigameData data in _minigames.Value)
            {
                builder.AppendLine($"\t- {data.Key}");
            }

            return builder.ToString();
        }
    }
}
