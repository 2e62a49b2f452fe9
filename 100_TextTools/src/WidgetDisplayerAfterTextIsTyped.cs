/*
 * Hides its widget content when the linked typer starts typing and shows it once the full text has
 * been typed. With _hideOnEnable set, the content is also hidden each time the component is
 * enabled.
 */
using Tools.Extensions;
using UITools;
using UniRx;
using UnityEngine;

namespace TextTools
{
	internal sealed class WidgetDisplayerAfterTextIsTyped : WidgetWithContent
	{
		[SerializeField] private bool _hideOnEnable = true;
		[SerializeField] private TextTyper _typer;

		private void Awake()
		{
			// The subscriptions are made in Awake and last as long as the GameObject, so they keep
			// reacting while the component is disabled.
			_typer.OnStartTyping.Subscribe(_ => { Show(false); })
				.AddTo(gameObject);

			_typer.OnFullTextTyped.Subscribe(_ => { Show(true); })
				.AddTo(gameObject);
		}

		private void OnEnable()
		{
			if (!_hideOnEnable)
				return;

			Show(false);
		}
	}
}
