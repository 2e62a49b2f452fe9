/*
 * At Start, sets the Image's material once to the library color for the parent ILessonCategory's
 * category.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LessonCategoryColorApplier : MonoBehaviour
{
    [SerializeField]
    private LessonCategoryDataLibrary _library;

    private void Start()
    {
        GetComponent<Image>().material = _library.GetColorMaterial(GetComponentInParent<ILessonCategory>().Category);
    }
}
