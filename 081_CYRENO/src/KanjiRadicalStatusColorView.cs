/*
 * Tints a graphic with the selected color while the radical in its parent container is the list's
 * selected element. Otherwise it restores the graphic's original color.
 */
using Tools;
using UnityEngine;
using UnityEngine.UI;
using UniRx;


[RequireComponent(typeof(Graphic))]
internal sealed class KanjiRadicalStatusColorView : MonoBehaviour
{
    [SerializeField] private GameColor _selectedColor;
    
    private Graphic _graphic;
    private Color _defaultColor;

    private void Start()
    {
        var reactiveData = GetComponentInParent<KanjiRadicalModelReactiveDataContainer>();
        _graphic = GetComponent<Graphic>();
        // Captured before any tint is applied, so it is the color restored on deselection.
        _defaultColor = _graphic.color;
        
        GetComponentInParent<KanjiRadicalListDataContainer>().SelectedElement
            .CombineLatest(reactiveData.Property, IsSelected)
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    /// <summary>
    /// A null selection never matches, even when this item's own radical is also null.
    /// </summary>
    private bool IsSelected(KanjiRadicalModel selectedElement, KanjiRadicalModel kanji) => 
        selectedElement != null && selectedElement == kanji;

    private void RefreshView(bool isSelected) => 
        _graphic.color = GetColor(isSelected);

    private Color GetColor(bool isSelected) => 
        isSelected ? _selectedColor.Color : _defaultColor;
}
