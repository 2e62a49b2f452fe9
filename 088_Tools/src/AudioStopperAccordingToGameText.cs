/*
 * Stops the sibling AudioSource whenever the GameTextDataContainer receives a non-null text that
 * has audio, so a new voiced text cuts off the current playback.
 */
using System;
using Tools;
using Tools.Extensions;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using static UniRx.Observable;

namespace Tools
{
	[RequireComponent(typeof(AudioSource))]
	[RequireComponent(typeof(GameTextDataContainer))]
	public class AudioStopperAccordingToGameText : MonoBehaviour
	{
		#region MonoBehavior functions

		void Awake()
		{
			AudioSource audioSource = GetComponent<AudioSource>();
			// The subscription is disposed with the game object through AddTo.
			GetComponent<GameTextDataContainer>()
				.Property
				.Where(g => g != null && g.HasAudio())
				.Subscribe(_ => audioSource.Stop())
				.AddTo(gameObject);
		}

		#endregion
	}
}
