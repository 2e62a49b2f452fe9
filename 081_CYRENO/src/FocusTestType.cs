/*
 * Asset describing one focus test kind: its display name, its order in the dropdown and the flags
 * of allowed question types.
 */
using System.Linq;
using Tools;
using UnityEngine;


[CreateAssetMenu(menuName = "Scriptables/Focus Test/Type")]
public class FocusTestType : ScriptableObject
{

    [SerializeField] private GameText _displayName;
    [SerializeField, Tooltip("Display order in the selection dropdown. Lowest value are displayed first")] 
    private int _displayOrder;
    
    [SerializeField] private TestQuestionType _allowedQuestions;

    public int DisplayOrder => _displayOrder;
    public string DisplayName => _displayName;
    /// <summary>
    /// Rebuilt on each access from every enum member whose bits are all set in the flags, in
    /// ascending value order.
    /// </summary>
    public TestQuestionType[] AllowedQuestions => System.Enum.GetValues(typeof(TestQuestionType))
                                                            .Cast<TestQuestionType>()
                                                            .Where(IsAllowedQuestion)
                                                            .ToArray();


    /// <summary>
    /// Unspecified is left out even when HasFlag would accept it.
    /// </summary>
    private bool IsAllowedQuestion(TestQuestionType value) => value != TestQuestionType.Unspecified && _allowedQuestions.HasFlag(value);
                                                                
}
