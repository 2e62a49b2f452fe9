/*
 * Immutable settings for one message; the defaults describe a plain text message with no sound,
 * image or particle.
 */
using UnityEngine;
using Tools;

namespace MicroMessages
{
	public record MicroMessageModel( string Text = "",
		Color TextColor = default,
		GameSound Sound = null,
		GameSound SecondarySound = null,
		Sprite Image = null,
		bool ShowParticle = false,
		Color ParticleColor = default,
		float DurationSec = 1.0f,
		bool ShowAtMousePosition = false,
		float FontSizeMultiplier = 1.0f );
}
