/*
 * Shows this TMP text in bold while the serialized screen is visible and in normal style
 * otherwise.
 */
using TMPro;
using UIFlow;
using UnityEngine;
using UniRx;

[RequireComponent(typeof(TMP_Text))]
public class ScreenRelatedTextBolder : MonoBehaviour
{
	#region Serialized Fields

	[SerializeField]
	private UIScreen _screen = default;

	#endregion Serialized Fields

	#region Non-Serialized Fields

	private TMP_Text _text = default;

	#endregion Non-Serialized Fields

	#region Unity Methods

	private void Awake()
	{
		_text = GetComponent<TMP_Text>();
	}

	private void Start()
	{
		// The subscription ends only when this object is destroyed, not on disable, so the style
		// keeps following the screen's visibility while the component is disabled.
		_screen.IsVisible.Subscribe(Refresh).AddTo(gameObject);
	}

	#endregion Unity Methods

	#region Methods

	private void Refresh(bool value)
	{
		_text.fontStyle = value ? FontStyles.Bold : FontStyles.Normal;
	}

	#endregion Methods
}
