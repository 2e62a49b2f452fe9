/*
 * Fluent builder for a micro message. Each setter replaces the immutable model with a modified
 * copy and returns the same builder, so calls chain. The builder carries the blueprint and
 * displayer chosen at creation. Show must come last, since it is the only step that hands the
 * builder to the displayer.
 */
using Tools;
using UnityEngine;

namespace MicroMessages
{
    public class MicroMessageBuilder
	{
		public readonly MicroMessageDisplayer Displayer;
		public readonly MicroMessageBlueprint Blueprint;

		public MicroMessageModel Model { get; set; }
		
		/// <summary>
		/// Internal, so callers obtain builders from MicroMessageManager.Create, which supplies a
		/// fresh default model.
		/// </summary>
		internal MicroMessageBuilder( MicroMessageModel model, MicroMessageBlueprint blueprint, MicroMessageDisplayer displayer )
		{
			Displayer = displayer;
			Blueprint = blueprint;
			Model = model;
        }
	}
    
    public static class MicroMessageBuilderExtensions
    {
	    /// <summary>
	    /// Show always writes DurationSec, so the model's own 1.0 default is replaced, by 1.5
	    /// seconds when no duration is passed.
	    /// </summary>
	    public static void Show( this MicroMessageBuilder builder, float durationSec = 1.5f )
		{
			builder.Model = builder.Model with { DurationSec = durationSec };
			builder.Displayer.Show(builder);
		}

		/// <summary>
		/// Each setter reassigns Model rather than mutating it, because the record's positional
		/// properties are init-only; the builder reference returned is unchanged.
		/// </summary>
		public static MicroMessageBuilder SetText( this MicroMessageBuilder builder, string text )
		{
			builder.Model = builder.Model with { Text = text };
			return builder;
		}
		
		public static MicroMessageBuilder SetFontSizeMultiplier( this MicroMessageBuilder builder, float prc )
		{
			builder.Model = builder.Model with { FontSizeMultiplier = prc };
			return builder;
		}

		public static MicroMessageBuilder SetTextColor( this MicroMessageBuilder builder, Color color )
		{
			builder.Model = builder.Model with { TextColor = color };
			return builder;
		}
		
		public static MicroMessageBuilder SetParticleColor( this MicroMessageBuilder builder, Color color )
		{
			builder.Model = builder.Model with { ParticleColor = color };
			return builder;
		}
		
		public static MicroMessageBuilder SetShowParticle( this MicroMessageBuilder builder, bool show )
		{
			builder.Model = builder.Model with { ShowParticle = show };
			return builder;
		}
		
		public static MicroMessageBuilder SetSound( this MicroMessageBuilder builder, GameSound sound )
		{
			builder.Model = builder.Model with { Sound = sound };
			return builder;
		}
		
		public static MicroMessageBuilder SetSecondarySound( this MicroMessageBuilder builder, GameSound sound )
		{
			builder.Model = builder.Model with { SecondarySound = sound };
			return builder;
		}
		
		public static MicroMessageBuilder SetImage( this MicroMessageBuilder builder, Sprite image )
		{
			builder.Model = builder.Model with { Image = image };
			return builder;
		}
		
		public static MicroMessageBuilder SetShowAtMousePosition( this MicroMessageBuilder builder, bool show )
		{
			builder.Model = builder.Model with { ShowAtMousePosition = show };
			return builder;
		}
    }
}
