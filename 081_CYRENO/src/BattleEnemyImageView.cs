/*
 * Keeps the character skin on this object in step with the enclosing battle container while
 * enabled. Each time a non-null battle is set, it applies that battle's opponent skin.
 */
using Tools;
using Tools2D.Skin;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(CharacterSkinDataContainer))]
public class BattleEnemyImageView : MonoBehaviour
{
	private readonly SerialDisposable _disposable = new SerialDisposable();

	private CharacterSkinDataContainer _skinData;

	private BattleDataContainer _data;

	private void Awake()
	{
		_disposable.AddTo(base.gameObject);
		_skinData = GetComponent<CharacterSkinDataContainer>();
		_data = GetComponentInParent<BattleDataContainer>();
	}

	private void OnEnable()
	{
		// Reassigning the serial disposable drops any subscription left from an earlier enable.
		_disposable.Disposable = (from d in _data.BattleDataProp
			where d != null
			select d).Subscribe(delegate(BattleData battleData)
		{
			_skinData.SetValue(battleData.NpcData.GetSkin(), false);
		});
	}

	private void OnDisable()
	{
		_disposable.Disposable?.Dispose();
	}
}
