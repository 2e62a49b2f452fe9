/*
 * Copies the assigned material's colour onto the sibling graphic once in Awake; later changes to
 * the material are not followed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    [RequireComponent(typeof(MaskableGraphic))]
    public class ColorFromMaterialApplier : MonoBehaviour
    {
        [SerializeField] private Material _material;
        void Awake()
        {
            GetComponent<MaskableGraphic>().color = _material.color;
        }
    }
}
