/*
 * Fluent setters that build up a popup's settings and then display it. Each setter copies the
 * builder's current record with one property changed, stores the copy back on the builder and
 * returns the same builder. Calls therefore chain in any order, and a repeated setter overwrites
 * the earlier value. Show must come last, because it hands the builder to its displayer, which
 * reads Model at that moment.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Popups
{
    public static class PopupBuilderExtensions
    {
        public static PopupBuilder SetDescription(this PopupBuilder builder, string description)
        {
            // A `with` expression creates a new record, so a model already handed to a shown popup
            // keeps its old values and only this builder sees the change.
            builder.Model = builder.Model with
            {
                Description = description
            };
            return builder;
        }

        public static PopupBuilder SetConfirmationButtonText(this PopupBuilder builder, string text)
        {
            builder.Model = builder.Model with
            {
                ConfirmationButtonText = text
            };
            return builder;
        }

        public static PopupBuilder SetCancelButtonText(this PopupBuilder builder, string text)
        {
            builder.Model = builder.Model with
            {
                CancelButtonText = text
            };
            return builder;
        }

        /// <summary>
        /// The footer text is stored even while HasFooterButton keeps its default of false, so it
        /// stays invisible until that flag is set.
        /// </summary>
        public static PopupBuilder SetFooterButtonText(this PopupBuilder builder, string text)
        {
            builder.Model = builder.Model with
            {
                FooterButtonText = text
            };
            return builder;
        }


        /// <summary>
        /// Actions default to null in the model and no setter checks for null, so whatever reads
        /// the model decides what a missing action means.
        /// </summary>
        public static PopupBuilder SetConfirmAction(this PopupBuilder builder, UnityAction confirmAction)
        {
            builder.Model = builder.Model with
            {
                ConfirmationAction = confirmAction
            };
            return builder;
        }

        public static PopupBuilder SetCancelAction(this PopupBuilder builder, UnityAction cancelAction)
        {
            builder.Model = builder.Model with
            {
                CancelAction = cancelAction
            };
            return builder;
        }

        public static PopupBuilder SetFooterAction(this PopupBuilder builder, UnityAction footerAction)
        {
            builder.Model = builder.Model with
            {
                FooterAction = footerAction
            };
            return builder;
        }

        
        /// <summary>
        /// Image defaults to null, and passing null here clears an image set earlier in the chain.
        /// </summary>
        public static PopupBuilder SetImage(this PopupBuilder builder, Sprite image)
        {
            builder.Model = builder.Model with
            {
                Image = image
            };
            return builder;
        }


        public static PopupBuilder SetClosePopupOnConfirmation(this PopupBuilder builder, bool close)
        {
            builder.Model = builder.Model with
            {
                ClosePopupOnConfirmation = close
            };
            return builder;
        }

        public static PopupBuilder SetClosePopupOnBackground(this PopupBuilder builder, bool close)
        {
            builder.Model = builder.Model with
            {
                ClosePopupOnBackground = close
            };
            return builder;
        }

        public static PopupBuilder SetClosePopupOnCancel(this PopupBuilder builder, bool close)
        {
            builder.Model = builder.Model with
            {
                ClosePopupOnCancel = close
            };
            return builder;
        }


        /// <summary>
        /// Visibility flags start true for confirm and cancel and false for footer, following the
        /// record defaults, so only the footer needs an explicit true to appear.
        /// </summary>
        public static PopupBuilder SetHasCancelButton(this PopupBuilder builder, bool hasCancelButton)
        {
            builder.Model = builder.Model with
            {
                HasCancelButton = hasCancelButton
            };
            return builder;
        }

        public static PopupBuilder SetHasConfirmButton(this PopupBuilder builder, bool hasConfirmButton)
        {
            builder.Model = builder.Model with
            {
                HasConfirmButton = hasConfirmButton
            };
            return builder;
        }

        public static PopupBuilder SetHasFooterButton(this PopupBuilder builder, bool hasFooterButton)
        {
            builder.Model = builder.Model with
            {
                HasFooterButton = hasFooterButton
            };
            return builder;
        }

        public static PopupBuilder SetTitle(this PopupBuilder builder, string title)
        {
            builder.Model = builder.Model with
            {
                Title = title
            };
            return builder;
        }

        /// <summary>
        /// Returns the popup's GameObject. For a blueprint already shown through the same
        /// displayer, this is the same instance reopened with the new model, so references from an
        /// earlier Show point at it too.
        /// </summary>
        public static GameObject Show(this PopupBuilder builder)
        {
            return builder.Displayer.ShowPopup(builder);
        }
    }
}
