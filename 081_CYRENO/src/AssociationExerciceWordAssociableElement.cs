/*
 * Word side of an association pair. Word is read from the sibling data container on each access,
 * so it reflects the latest SetWord; the container is fetched before the base Awake runs.
 */
using UnityEngine;

[RequireComponent(typeof(AssociationExerciceWordElementDataContainer))]
public class AssociationExerciceWordAssociableElement : AssociationExerciceAssociableElement
{
    private AssociationExerciceWordElementDataContainer _data;

    public DictionaryEntry Word => _data.DictionaryEntry.Value;

    protected override void Awake()
    {
        _data = GetComponent<AssociationExerciceWordElementDataContainer>();
        base.Awake();
    }
}
