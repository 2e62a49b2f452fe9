/*
 * Holds the list of body-element categories and finds which category a body element belongs to.
 * Each category is a set of body elements, named after its first one.
 */
using System;
using System.Linq;
using Tools;
using UnityEngine;
using UnityEngine.Serialization;

namespace Tools2D.Skin
{
    [CreateAssetMenu(menuName = "Scriptables/Skin/Body Elements Categories")]
    public class BodyElementsCategories : StaticDataHolder<BodyElementsCategory[]>
    {
        public BodyElementsCategory Get(int index)
        {
            return Value[index];
        }

        public BodyElementsCategory GetCategory(BodyElement bodyElement)
        {
            // Returns the first category that lists the element, so with overlapping categories
            // the array order decides. Returns null when no category lists it.
            return Value.FirstOrDefault(c => c.Contains(bodyElement));
        }
    }
    
    [Serializable]
    public class BodyElementsCategory
    {
        [SerializeField] private BodyElement[] _bodyElements = default;

        public BodyElementsCategory()
        {
            
        }

        public BodyElementsCategory(BodyElement element)
        {
            _bodyElements = new[] {element};
        }

        public GameText GetName()
        {
            // Needs at least one element in the array.
            return _bodyElements[0].GetText();
        }

        public bool Contains(BodyElement bodyElement)
        {
            return _bodyElements.Contains(bodyElement);
        }
    }
}
