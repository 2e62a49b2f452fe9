/*
 * Builds a tooltip request by fluent chaining. The builder pairs a displayer and a blueprint with
 * a mutable reference to an immutable TooltipModel record. Each Set method swaps in a copy of the
 * model with one field changed and returns the same builder. For example,
 * Create(bp).SetTitle("A").SetText("B").Show() ends with a model whose Title is "A" and whose Text
 * is "B", and the other fields keep their defaults. Show passes the whole builder to the displayer
 * and ends the chain. If a setter is called twice, the later value wins.
 */
using Tools.Interfaces;
using UnityEngine;

namespace Tooltips
{
    public class TooltipBuilder
    {
        public readonly TooltipDisplayer Displayer;
        public readonly TooltipBlueprint Blueprint;

        /// <summary>
        /// Settable so that the extension methods can replace the record. TooltipDisplayer reads
        /// this property again when its delayed open fires, so a change made shortly after Show can
        /// still reach the opened tooltip.
        /// </summary>
        public TooltipModel Model { get; set; }

        /// <summary>
        /// Internal, so outside code gets builders only through TooltipManager.Create, which fills
        /// in the start position and the displayer.
        /// </summary>
        internal TooltipBuilder(TooltipModel model, TooltipBlueprint blueprint, TooltipDisplayer displayer)
        {
            Displayer = displayer;
            Blueprint = blueprint;
            Model = model;
        }
    }

    public static class TooltipBuilderExtensions
    {
        public static TooltipBuilder SetText(this TooltipBuilder builder, string text)
        {
            // The with-expression copies the record. Any model reference taken earlier, such as
            // one already emitted to observers, keeps its old values.
            builder.Model = builder.Model with { Text = text };
            return builder;
        }

        public static TooltipBuilder SetTitle(this TooltipBuilder builder, string title)
        {
            builder.Model = builder.Model with { Title = title };
            return builder;
        }

        public static TooltipBuilder SetSubText(this TooltipBuilder builder, string subText)
        {
            builder.Model = builder.Model with { SubText = subText };
            return builder;
        }

        public static TooltipBuilder SetTag(this TooltipBuilder builder, string tag)
        {
            builder.Model = builder.Model with { Tag = tag };
            return builder;
        }

        public static TooltipBuilder SetClickPosition(this TooltipBuilder builder, Vector2 position)
        {
            builder.Model = builder.Model with { ClickPosition = position };
            return builder;
        }

        public static TooltipBuilder SetVerticalOffset(this TooltipBuilder builder, float offset)
        {
            builder.Model = builder.Model with { VerticalOffset = offset };
            return builder;
        }

        public static TooltipBuilder SetIsSubTooltip(this TooltipBuilder builder, bool isSubTooltip)
        {
            builder.Model = builder.Model with { IsSubTooltip = isSubTooltip };
            return builder;
        }

        public static TooltipBuilder SetImage(this TooltipBuilder builder, Sprite image)
        {
            builder.Model = builder.Model with { Image = image };
            return builder;
        }

        /// <summary>
        /// Returns the tooltip GameObject rather than the builder, so no setter can follow Show in
        /// the same chain.
        /// </summary>
        public static GameObject Show(this TooltipBuilder builder)
        {
            return builder.Displayer.Show(builder);
        }

        public static TooltipBuilder SetAudio(this TooltipBuilder builder, IPlayableAudio sound)
        {
            builder.Model = builder.Model with { Audio = sound};
            return builder;
        }
    }
}
