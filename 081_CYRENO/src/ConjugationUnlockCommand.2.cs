/*
 * Developer console command that unlocks conjugation forms in the save data. It unlocks one form
 * by key, or every listed form with the all argument, or prints each available key with its
 * conjugable type name. Process returns ErrorCodes.MissingArgument when there are no arguments and
 * ErrorCodes.WrongArgument for an unknown key.
 */
using System.Linq;
using System.Text;
using DevConsole;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Dev Commands/Conjugation unlock")]
public class ConjugationUnlockCommand : ConsoleCommand
{
    private const string ListArg = "-list";
    private const string All = "all";
    
    [SerializeField] private ConjugationSaveDataHolder _savedData;
    [SerializeField] private UnlockableConjugationFormArrayData _conjugationList;
    
    public override string Help
    {
        get
        {
            var builder = new StringBuilder();
            builder.AppendLine("Unlock a conjugation form (adjective or verb).");
            builder.AppendLine($"Ex: {CommandWord} conjugationKey");
            builder.AppendLine($"Using {CommandWord} {All} unlock all the conjugation of the game.");
            builder.AppendLine($"To check the list of conjugation forms: {CommandWord} {ListArg}.");
            return builder.ToString();
        }
    }

    public override int Process(string[] args)
    {
        // Only args[0] is read; any further arguments are ignored.
        if (args.IsNullOrEmpty())
            return ErrorCodes.MissingArgument;

        var key = args[0];
        // "-list" prints the forms and returns 0 without unlocking anything.
        if (key == ListArg)
        {
            Log(GetListHelp());
            return ErrorCodes.OK;
        }

        // All is checked after -list and before the key lookup, so a form whose key were all could
        // only be reached through this bulk path.
        if (key == All)
        {
            foreach (var model in _conjugationList.Value)
            {
                _savedData.Unlock(model, true);
            }
            return ErrorCodes.OK;
        }

        // Keys match exactly, with case sensitivity. If keys repeat, the first form in the list
        // wins.
        var conjugation = _conjugationList.Value.FirstOrDefault(m => m.Key == key);
        if (conjugation == null)
            return ErrorCodes.WrongArgument;

        _savedData.Unlock(conjugation, true);
        return ErrorCodes.OK;
    }

    private string GetListHelp()
    {
        var builder = new StringBuilder();
        builder.AppendLine("List of conjugation forms:");
        builder.AppendLine("------------------------");
        foreach (var model in _conjugationList.Value)
        {
            // Each line is a tab, a dash, the key, two spaces, then the type asset's name in
            // parentheses.
            builder.AppendLine("\t- " + model.Key + "  (" + model.ConjugableType.name + ")");
        }
        return builder.ToString();
    }
}
