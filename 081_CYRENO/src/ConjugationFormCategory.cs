/*
 * Editor-created asset for one grouping level of conjugation forms: a title, optional extra info,
 * visibility, and the digit that ConjugationFormData uses for sorting. AdditionalInfo stays null
 * unless its optional is enabled, and HasTooltip follows from that.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Conjugation/Conjugation Form Category")]
public class ConjugationFormCategory : ScriptableObject
{
    [SerializeField]                    private bool _isVisible = true;
    [SerializeField]                    private GameText _title;
    [SerializeField]                    private Optional<GameText> _additionalInfo;
    [SerializeField]                    private int _displayOrder;

    public int         DisplayOrder => _displayOrder;
    public bool        IsVisible => _isVisible;
    public GameText    Title     => _title;
    public GameText    AdditionalInfo     => _additionalInfo.Enabled ? _additionalInfo.Value : null;
    public bool        HasTooltip    => AdditionalInfo != null;
}
