// Stand-in for TMPro.TMP_FontAsset: no atlas is generated; an asset keeps its source font and its
// fallback table, and CreateFontAsset makes a dynamic asset from a Font.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
	public class TMP_FontAsset : ScriptableObject
	{
		[SerializeField] private Font m_SourceFontFile;
		[SerializeField] private List<TMP_FontAsset> m_FallbackFontAssetTable = new List<TMP_FontAsset>();

		public Font sourceFontFile => m_SourceFontFile;

		public List<TMP_FontAsset> fallbackFontAssetTable => m_FallbackFontAssetTable;

		public static TMP_FontAsset CreateFontAsset(Font font)
		{
			if (font == null)
				return null;
			var asset = CreateInstance<TMP_FontAsset>();
			asset.name = font.name;
			asset.m_SourceFontFile = font;
			return asset;
		}
	}
}
