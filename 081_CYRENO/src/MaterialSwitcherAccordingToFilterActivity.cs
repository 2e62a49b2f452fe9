/*
 * Swaps to _activeMaterial while the parent IActiveFilter reports any active filter, and back to
 * the starting material otherwise.
 */
using UITools;
using UniRx;
using UnityEngine;

public class MaterialSwitcherAccordingToFilterActivity : BasicImage
{
    [SerializeField] private Material _activeMaterial;
    private Material _defaultMaterial;
    private void Start()
    {
        // The material is captured before subscribing, so later switches can restore it.
        _defaultMaterial = GetMaterial();
        GetComponentInParent<IActiveFilter>()
        .HasAnyFilterActive.Subscribe(OnFilterActivityChanged)
        .AddTo(gameObject);
    }

    private void OnFilterActivityChanged(bool isActive)
    {
        SetMaterial(isActive ? _activeMaterial : _defaultMaterial);
    }
}
