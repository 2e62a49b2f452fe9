// Stand-in for UniRx.Triggers' UI event triggers (ObservablePointerClickTrigger, ObservableSubmitTrigger)
// and their ObservableTriggerExtensions: the trigger component is added to the GameObject on first use
// and passes on each OnPointerClick / OnSubmit event the event system sends it.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
	[DisallowMultipleComponent]
	public class ObservablePointerClickTrigger : MonoBehaviour, IPointerClickHandler
	{
		private readonly Subject<PointerEventData> _onPointerClick = new Subject<PointerEventData>();

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData) => _onPointerClick.OnNext(eventData);

		public IObservable<PointerEventData> OnPointerClickAsObservable() => _onPointerClick;
	}

	[DisallowMultipleComponent]
	public class ObservableSubmitTrigger : MonoBehaviour, ISubmitHandler
	{
		private readonly Subject<BaseEventData> _onSubmit = new Subject<BaseEventData>();

		void ISubmitHandler.OnSubmit(BaseEventData eventData) => _onSubmit.OnNext(eventData);

		public IObservable<BaseEventData> OnSubmitAsObservable() => _onSubmit;
	}

	public static class ObservableTriggerExtensions
	{
		private static T GetOrAdd<T>(GameObject gameObject) where T : Component
			=> gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();

		public static IObservable<PointerEventData> OnPointerClickAsObservable(this Component component)
			=> GetOrAdd<ObservablePointerClickTrigger>(component.gameObject).OnPointerClickAsObservable();

		public static IObservable<BaseEventData> OnSubmitAsObservable(this Component component)
			=> GetOrAdd<ObservableSubmitTrigger>(component.gameObject).OnSubmitAsObservable();
	}
}
