/*
 * Checks the skin returned by an NPC whose skin is tied to the player's saved skin. Twin builds
 * such an NPC, filling its private list of common parts through reflection, and each test reads
 * the hair part of GetSkin's result. A common part can take both the player's element and its
 * colour, or only the colour. The NPC's own skin asset must stay as it was.
 */
using System;
using Tests.Tools2DSkin;
using Tools;
using Tools2D.NPC;
using Tools2D.Skin;
using UnityEngine;
using Xunit;

namespace Tests.Tools2DNPC
{
	public class NPCRelatedToSavedSkinTests : IDisposable
	{
		private readonly SkinAssets _assets = new SkinAssets();

		public void Dispose() => _assets.Dispose();

		/// <summary>A twin NPC (body, long green hair) sharing listed parts with the player's saved skin (short red hair).</summary>
		private NPCDataRelatedToSavedSkin Twin(params (BodyElement part, bool onlyColor)[] common)
		{
			_assets.LoadAll();
			var skin = new CharacterSkin();
			skin.AddSkin(_assets.BodyA, Color.white);
			skin.AddSkin(_assets.HairLong, Color.green);
			var npc = ScriptableObject.CreateInstance<NPCDataRelatedToSavedSkin>();
			SerializedFields.Set(npc, "_characterSkin", skin);
			SerializedFields.Set(npc, "_savedSkin", _assets.PlayerSkin);
			// CommonBody is a non-public nested type, so the entries are built with
			// Array.CreateInstance and each entry's public fields are set by reflection.
			var commonType = typeof(NPCDataRelatedToSavedSkin).GetNestedType("CommonBody", System.Reflection.BindingFlags.NonPublic);
			var array = Array.CreateInstance(commonType, common.Length);
			for (int i = 0; i < common.Length; i++)
			{
				var entry = Activator.CreateInstance(commonType);
				commonType.GetField("BodyElement").SetValue(entry, common[i].part);
				commonType.GetField("OnlyColor").SetValue(entry, common[i].onlyColor);
				array.SetValue(entry, i);
			}
			SerializedFields.Set(npc, "_commonBodyElements", array);
			return npc;
		}

		[Fact]
		public void ACommonPartIsTakenFromThePlayersSavedSkinOnACopy()
		{
			var npc = Twin((_assets.Hair, false));

			var hair = npc.GetSkin().GetFirstSkinPart(_assets.Hair);

			Assert.Same(_assets.HairShort, hair.GetSkin());
			Assert.Equal(Color.red, hair.Color);
			// The NPC's own skin asset is left as it was.
			var own = (CharacterSkin)typeof(NPCData).GetField("_characterSkin", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(npc);
			// The field is read from NPCData, where it is declared, because reflection on a
			// derived type does not return a base class's private fields.
			Assert.Same(_assets.HairLong, own.GetFirstSkinPart(_assets.Hair).GetSkin());
		}

		[Fact]
		public void AColourOnlyPartKeepsTheNpcsElementInThePlayersColour()
		{
			var npc = Twin((_assets.Hair, true));

			var hair = npc.GetSkin().GetFirstSkinPart(_assets.Hair);

			Assert.Same(_assets.HairLong, hair.GetSkin());
			Assert.Equal(Color.red, hair.Color);
		}

		[Fact]
		public void WithNoCommonPartTheNpcKeepsItsOwnSkin()
		{
			var npc = Twin();

			var hair = npc.GetSkin().GetFirstSkinPart(_assets.Hair);

			Assert.Same(_assets.HairLong, hair.GetSkin());
			Assert.Equal(Color.green, hair.Color);
		}
	}
}
