/*
 * Runs a tooltip link from text to open tooltip. A one-row text table backs a
 * GameTextDictionaryVariable, and TooltipLinkFormatter turns a tooltip tag into a TMP link. A
 * pointer click on that link then makes LocalizationTooltipInTextOpener open the blueprint with
 * the text stored under the link's key. The click position is computed from the laid-out glyph of
 * the link's first character.
 */
using InputSystemTools.Views;
using Tests.Tools;
using TMPro;
using Tools;
using Tooltips;
using Tooltips.Views;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Tests.Tooltips.TooltipPrefab;

namespace Tests.Tooltips
{
	public class TooltipLinkOpenerTests
	{
		[Fact]
		public void ATooltipLinkInATextOpensTheTooltipOfItsKey()
		{
			// The table holds one key, hp, whose row carries the text that the final assertion
			// expects. The Text header reads from the column named en.
			var prefab = new TooltipPrefab("LinkTooltip");
			var table = ScriptableObject.CreateInstance<TestTextTable>();
			SerializedFields.Set(table, "_header", new[] { "key", "en" });
			SerializedFields.Set(table, "_keys", new[] { "hp" });
			SerializedFields.Set(table, "_content", new[] { "hp;Hit points: when they reach 0, you faint." });
			SerializedFields.Set(table, "_keyHeader", "key");
			SerializedFields.Set(table, "_headers", new[] { new CSVDictionaryData.DictionaryHeader { Key = "Text", Value = "en" } });
			var dictionary = ScriptableObject.CreateInstance<GameTextDictionaryVariable>();
			SerializedFields.Set(dictionary, "_source", table);
			var formatter = ScriptableObject.CreateInstance<TooltipLinkFormatter>();

			var textObject = new GameObject("Dialogue", typeof(RectTransform));
			var text = textObject.AddComponent<TextMeshProUGUI>();
			text.text = formatter.ProcessString("Your <tooltip key=hp>HP</tooltip> is low.");
			textObject.AddComponent<TMPLinkSelector>();
			var opener = textObject.AddComponent<LocalizationTooltipInTextOpener>();
			SerializedFields.Set(opener, "_localizationDictionary", dictionary);
			SerializedFields.Set(opener, "_tooltip", prefab.Blueprint);
			PlayerLoop.RunFrames(1);

			// A click on the link's first letter.
			text.ForceMeshUpdate();
			// ForceMeshUpdate fills textInfo now instead of at the next render, which gives the
			// first link's characters their geometry. The centre of the first character's box is
			// in local space, so TransformPoint turns it into the click position.
			var character = text.textInfo.characterInfo[text.textInfo.linkInfo[0].linkTextfirstCharacterIndex];
			var point = textObject.transform.TransformPoint((character.bottomLeft + character.topRight) / 2f);
			textObject.GetComponent<TMPLinkSelector>().OnPointerClick(new PointerEventData(EventSystem.current) { position = point });
			// As in the other tooltip tests, the screen is in its stack after four frames.
			PlayerLoop.RunFrames(4);

			Assert.True(prefab.Screen.IsInStack.Value);
			var tooltip = Find(TooltipManager.Instance.gameObject, "LinkTooltip(Clone)");
			Assert.Equal("Hit points: when they reach 0, you faint.", Text(tooltip, "Text"));
			// The text object belongs to no scene helper, so it is destroyed here.
			Object.Destroy(textObject);
		}
	}
}
