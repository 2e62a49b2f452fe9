/*
 * Each time this component is enabled, it applies the current battle's background material to the
 * graphic on the same object; that battle comes from the BattleDataContainer above it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MaskableGraphic))]
public class BattleBackgroundView : MonoBehaviour
{
    private MaskableGraphic _image;
    private BattleDataContainer _battleData;

    void Awake()
    {
        _image = GetComponent<MaskableGraphic>();
        _battleData = GetComponentInParent<BattleDataContainer>();
    }

    private void OnEnable()
    {
        _image.material = _battleData.BattleData.BackgroundMaterial;
    }
}
