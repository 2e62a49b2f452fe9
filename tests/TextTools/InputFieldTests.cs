/*
 * Checks that the TriggerSubmit extension raises onSubmit with the field's text, and does so only
 * while the field is interactable.
 */
using TextTools;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.TextTools
{
	public class InputFieldTests
	{
		[Fact]
		public void TriggerSubmitSubmitsTheFieldsTextUnlessItIsNotInteractable()
		{
			var field = new GameObject("NameField", typeof(RectTransform)).AddComponent<TMP_InputField>();
			string submitted = null;
			field.onSubmit.AddListener(t => submitted = t);
			field.text = "Aiko";

			field.interactable = false;
			field.TriggerSubmit();
			Assert.Null(submitted);

			field.interactable = true;
			field.TriggerSubmit();
			Assert.Equal("Aiko", submitted);
		}
	}
}
