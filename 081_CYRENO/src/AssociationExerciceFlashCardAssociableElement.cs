/*
 * Flash card side of an association pair. It exposes the index stored on the sibling data
 * container, which is fetched before the base Awake runs.
 */
using UnityEngine;

[RequireComponent(typeof(AssociationExerciceFlashCardElementDataContainer))]
public class AssociationExerciceFlashCardAssociableElement : AssociationExerciceAssociableElement
{
    private AssociationExerciceFlashCardElementDataContainer _data;

    public int FlashCardIndex => _data.Index;

    protected override void Awake()
    {
        _data = GetComponent<AssociationExerciceFlashCardElementDataContainer>();
        base.Awake();
    }
}
