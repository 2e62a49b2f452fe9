// Stand-in for TextMesh Pro's text info: what one generation of a text computed (characters, words,
// pages, links and the quads' vertex and color arrays). Filled by TMP_TextLayout.
using System.Text;
using UnityEngine;

namespace TMPro
{
	public class TMP_TextInfo
	{
		public int characterCount;
		public int wordCount;
		public int pageCount;
		public int materialCount;
		public TMP_CharacterInfo[] characterInfo;
		public TMP_WordInfo[] wordInfo;
		public TMP_LinkInfo[] linkInfo;
		public TMP_PageInfo[] pageInfo;
		public TMP_MeshInfo[] meshInfo;
	}

	/// <summary>A glyph or sprite of a font or sprite asset; no assets are loaded here.</summary>
	public class TMP_TextElement { }

	public struct TMP_CharacterInfo
	{
		public char character;
		/// <summary>Index of the character in the text without its tags.</summary>
		public int index;
		public bool isVisible;
		public int materialReferenceIndex;
		/// <summary>First of the character's four vertices (bottom-left, top-left, top-right, bottom-right).</summary>
		public int vertexIndex;
		/// <summary>No underline geometry is made: always 0.</summary>
		public int underlineVertexIndex;
		public float pointSize;
		public Vector3 bottomLeft;
		public Vector3 topRight;
		public Vector3 bottomRight;
	}

	public struct TMP_WordInfo
	{
		public int firstCharacterIndex;
	}

	public struct TMP_PageInfo
	{
		public int firstCharacterIndex;
		public int lastCharacterIndex;
	}

	public struct TMP_MeshInfo
	{
		public Mesh mesh;
		public Vector3[] vertices;
		public Color32[] colors32;
	}

	public struct TMP_LinkInfo
	{
		public TMP_Text textComponent;
		public int linkTextfirstCharacterIndex;
		public int linkTextLength;
		internal string linkId;

		public string GetLinkID() => linkId ?? string.Empty;

		public string GetLinkText()
		{
			var builder = new StringBuilder();
			var characters = textComponent.textInfo.characterInfo;
			for (var i = linkTextfirstCharacterIndex; i < linkTextfirstCharacterIndex + linkTextLength; i++)
				builder.Append(characters[i].character);
			return builder.ToString();
		}
	}
}
