/*
 * Dev console command that unlocks conjugation forms in the save data. It unlocks one form by key,
 * or every form in the configured list with "all". With "-list" it logs each form's key and its
 * type asset's name. Process returns 0 on success, 5 when arguments are missing and 1 for an
 * unknown key.
 */
using System.Linq;
using System.Text;
using Ralvizo.DevConsole;
using Ralvizo.Tools;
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
            return new StringBuilder()
                .AppendLine("Unlock a conjugation form (adjective or verb).")
                .AppendLine("Ex: " + CommandWord + " conjugationKey")
                .AppendLine("Using " + CommandWord + " all unlock all the conjugation of the game.")
                .AppendLine("To check the list of conjugation forms: " + CommandWord + " -list.")
                .ToString();
        }
    }

    public override int Process(string[] args)
    {
        // Null or empty arguments return 5 before args[0] is read.
        if (args.IsNullOrEmpty())
        {
            return 5;
        }

        // Only the first argument is used; any further ones are ignored.
        string key = args[0];

        if (key == ListArg)
        {
            Debug.Log(GetListHelp());
            return 0;
        }

        // Checked after "-list" and before the key lookup, so a form keyed "all" or "-list" cannot
        // be unlocked on its own.
        if (key == All)
        {
            foreach (UnlockableConjugationForm conjugationFormData in _conjugationList.Value)
            {
                _savedData.Unlock(conjugationFormData, true);
            }

            return 0;
        }

        // First form whose key equals the argument exactly, with case-sensitive matching; no match
        // returns 1 below.
        UnlockableConjugationForm data = _conjugationList.Value.FirstOrDefault(m => m.Key == key);
        
        if (data == null)
        {
            return 1;
        }

        _savedData.Unlock(data, true);

        return 0;
    }

    private string GetListHelp()
    {
        var builder = new StringBuilder();

        builder.AppendLine("List of conjugation forms:");
        builder.AppendLine("------------------------");

        foreach (UnlockableConjugationForm conjugationFormData in _conjugationList.Value)
        {
            // Each line shows the key followed by the name of the form's conjugable type asset in
            // parentheses.
            builder.AppendLine("\t- " + conjugationFormData.Key + "  (" + conjugationFormData.ConjugableType.name + ")");
        }

        return builder.ToString();
    }
}
