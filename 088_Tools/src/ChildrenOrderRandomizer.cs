/*
 * Reorders this transform's children in the hierarchy by shuffling them, either on enable when
 * _onEnable is set or on demand.
 */
using System.Linq;
using UnityEngine;

namespace Tools {
public class ChildrenOrderRandomizer : MonoBehaviour
{
    [SerializeField]
    private bool _onEnable = true;

    private void OnEnable()
    {
        if(_onEnable) Randomize();
    }
    
    public void Randomize()
    {
        var items = transform.GetChildren().ToList();
        items.Shuffle();
        // Sibling indices are assigned in list order, so the hierarchy ends up matching the
        // shuffled list; for example, the list's third item becomes index 2.
        for (var i = 0; i < items.Count; i++)
        {
            items[i].transform.SetSiblingIndex(i);
        }
    }
    
    public void RandomizeExcept(GameObject obj)
    {
        var items = transform.GetChildren().ToList();
        // The given object's transform is passed to Shuffle, and how that child is treated depends
        // on Shuffle.
        items.Shuffle(obj.transform);
        for (var i = 0; i < items.Count; i++)
        {
            items[i].transform.SetSiblingIndex(i);
        }
    }
}
}
