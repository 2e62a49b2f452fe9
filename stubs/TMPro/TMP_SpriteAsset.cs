// Stand-in for TMPro.TMP_SpriteAsset: the named sprites that <sprite name=...> tags can show; whoever
// plays the asset's part fills spriteCharacterTable.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
	public class TMP_SpriteCharacter
	{
		public TMP_SpriteCharacter(string name) => this.name = name;

		public string name { get; set; }
	}

	public class TMP_SpriteAsset : ScriptableObject
	{
		public List<TMP_SpriteCharacter> spriteCharacterTable { get; } = new List<TMP_SpriteCharacter>();

		/// The index of the sprite with this name, or -1.
		public int GetSpriteIndexFromName(string name) => spriteCharacterTable.FindIndex(c => c.name == name);
	}
}
