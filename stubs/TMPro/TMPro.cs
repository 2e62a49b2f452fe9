// Stand-in for TextMesh Pro's text components: TMP_Text keeps its text and settings and computes its
// textInfo from the string (see TMP_TextLayout for the rules: rich-text tags stripped, <link> tags found,
// a plain fixed-advance layout into the RectTransform, lines cut into pages). textInfo is regenerated
// when read after a change (TMP does it before the frame renders) and at ForceMeshUpdate.
// TMP_Text is a MaskableGraphic, as in TMP; its color (the font colour) overrides Graphic.color.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum FontStyles
	{
		Normal = 0x0,
		Bold = 0x1,
		Strikethrough = 0x40
	}

	public enum TextOverflowModes
	{
		Overflow = 0,
		Page = 5
	}

	public enum TMP_VertexDataUpdateFlags
	{
		None = 0x0,
		Colors32 = 0x10
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = string.Empty;
		[SerializeField] protected Color m_fontColor = Color.white;
		[SerializeField] protected float m_fontSize = 36f;
		[SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
		[SerializeField] protected bool m_isRichText = true;
		[SerializeField] protected bool m_enableWordWrapping = true;
		[SerializeField] protected TextOverflowModes m_overflowMode = TextOverflowModes.Overflow;
		[SerializeField] protected int m_pageToDisplay = 1;
		[SerializeField] protected int m_maxVisibleCharacters = 99999;
		[SerializeField] protected TMP_StyleSheet m_StyleSheet;

		private TMP_TextInfo _textInfo;
		private bool _dirty = true;
		private Mesh _mesh;

		public virtual string text
		{
			get => m_text;
			set => Change(ref m_text, value ?? string.Empty);
		}

		public override Color color
		{
			get => m_fontColor;
			set => Change(ref m_fontColor, value);
		}

		/// <summary>The font colour's alpha.</summary>
		public float alpha
		{
			get => m_fontColor.a;
			set => color = new Color(m_fontColor.r, m_fontColor.g, m_fontColor.b, value);
		}

		public float fontSize
		{
			get => m_fontSize;
			set => Change(ref m_fontSize, value);
		}

		public FontStyles fontStyle
		{
			get => m_fontStyle;
			set => Change(ref m_fontStyle, value);
		}

		public bool richText
		{
			get => m_isRichText;
			set => Change(ref m_isRichText, value);
		}

		public TextOverflowModes overflowMode
		{
			get => m_overflowMode;
			set => Change(ref m_overflowMode, value);
		}

		/// <summary>1-based page shown in Page overflow mode.</summary>
		public int pageToDisplay
		{
			get => m_pageToDisplay;
			set => Change(ref m_pageToDisplay, value);
		}

		/// <summary>Characters at this index and after are laid out but drawn with alpha 0.</summary>
		public int maxVisibleCharacters
		{
			get => m_maxVisibleCharacters;
			set => Change(ref m_maxVisibleCharacters, value);
		}

		/// <summary>The text's own style sheet; null uses TMP_Settings.defaultStyleSheet.</summary>
		public TMP_StyleSheet styleSheet
		{
			get => m_StyleSheet;
			set => Change(ref m_StyleSheet, value);
		}

		internal bool WordWrapping => m_enableWordWrapping;

		public TMP_TextInfo textInfo
		{
			get
			{
				if (_dirty || _textInfo == null)
					ForceMeshUpdate();
				return _textInfo;
			}
		}

		public void SetText(string sourceText) => text = sourceText;

		public void ForceMeshUpdate()
		{
			_textInfo = TMP_TextLayout.Generate(this, _mesh ??= new Mesh());
			_dirty = false;
		}

		/// <summary>Copies the edited mesh arrays of textInfo into the meshes (colors with Colors32).</summary>
		public void UpdateVertexData(TMP_VertexDataUpdateFlags flags)
		{
			foreach (var meshInfo in textInfo.meshInfo)
				if ((flags & TMP_VertexDataUpdateFlags.Colors32) != 0)
					meshInfo.mesh.colors32 = meshInfo.colors32;
		}

		/// <summary>Takes the mesh as the one drawn for the material index (one material: index 0).</summary>
		public void UpdateGeometry(Mesh mesh, int index)
		{
			if (index == 0)
				_mesh = mesh;
		}

		private void Change<T>(ref T field, T value)
		{
			if (Equals(field, value))
				return;
			field = value;
			_dirty = true;
		}
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TextMeshPro : TMP_Text { }
}
