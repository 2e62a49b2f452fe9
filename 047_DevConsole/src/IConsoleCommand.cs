/*
 * Contract for a console command: trigger word, help text and processing.
 */
namespace DevConsole
{
    public interface IConsoleCommand
    {
        public string CommandWord { get; }
        public string Help { get; }

        public int Process(string[] args);
    }
}
