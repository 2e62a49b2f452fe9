/*
 * While enabled, keeps the sibling skin container showing the skin of the current battle's NPC and
 * skips null battle data.
 */
using UnityEngine;
using UniRx;
using Tools2D.Skin;

[RequireComponent(typeof(CharacterSkinDataContainer))]
public class BattleEnemyImageView : MonoBehaviour
{
    /// <summary>
    /// Holds one subscription at a time. Assigning a new one disposes the previous one, and AddTo
    /// disposes the holder with the game object.
    /// </summary>
    private readonly SerialDisposable _disposable = new SerialDisposable();
    
    private CharacterSkinDataContainer _skinData;
    private BattleDataContainer _data;

    private void Awake()
    {
        _disposable.AddTo(gameObject);

        _skinData = GetComponent<CharacterSkinDataContainer>();
        _data = GetComponentInParent<BattleDataContainer>();
    }

    private void OnEnable()
    {
        _disposable.Disposable = _data.BattleDataProp
            .Where(d => d != null)
            .Subscribe(battleData => _skinData.SetValue(battleData.NpcData.GetSkin()));
    }

    private void OnDisable()
    {
        // Ends the skin updates while disabled. OnEnable subscribes again.
        _disposable.Disposable?.Dispose();
    }
}
