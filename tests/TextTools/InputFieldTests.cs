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

		[Fact]
		public void TextWithoutBBCodeKeepsOnlyWhatIsShown()
		{
			var formatter = ScriptableObject.CreateInstance(typeof(TextTyper).Assembly.GetType("TextTools.RemoveAllStylesTextFormatter"));
			var process = (System.Func<string, string>)((global::Tools.TextFormatter)formatter).ProcessString;

			Assert.Equal("Score: 12 [NAME]", process("<size=120%><b>Score:</b></size> <color=#FF0000>12</color> [NAME]"));
			Assert.Equal("a < b", process("a < b"));
			Assert.Null(process(null));
		}
	}
}
