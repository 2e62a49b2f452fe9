/*
 * Maps each lesson category to a display label and a colour material, both set up as a serialized
 * list on an asset and searched on every lookup.
 */
using Tools;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Lessons/Lesson Category Data Library")]
public class LessonCategoryDataLibrary : ScriptableObject
{
    [SerializeField]
    CategoryData[] _data;

    public string GetLabel(LessonCategory lessonCategory)
    {
        // Linear search: if a category is listed twice the first entry wins, and a category with
        // no entry makes both getters return null.
        CategoryData data = _data.FirstOrDefault(d => d.Category == lessonCategory);

        if (data == null)
            return null;

        // Relies on GameText converting implicitly to string.
        return data.Label;
    }
    
    public Material GetColorMaterial(LessonCategory lessonCategory)
    {
        CategoryData data = _data.FirstOrDefault(d => d.Category == lessonCategory);
        
        return data?.Color;
    }

    [System.Serializable]
    class CategoryData
    {
        public LessonCategory Category;
        public GameText Label;
        public Material Color;
    }
}
