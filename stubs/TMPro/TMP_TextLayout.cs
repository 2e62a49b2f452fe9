// Stand-in for TextMesh Pro's text generation, with no font: computes a text's TMP_TextInfo from its string.
// - Rich text (when richText is on): <style=..> tags are expanded from the style sheet first; TMP's tags
//   (<b>, <i>, <color=..>, <size=..>, <link=..>, <sprite ..>, <align=..>, ...) are stripped; <color> sets the
//   characters' vertex color; <link="id">..</link> makes a TMP_LinkInfo; <sprite ..> is one visible
//   character U+E000; <br> is a line break; <noparse>..</noparse> is kept as written; unknown tags stay text.
// - Layout: every character is fontSize * 0.5 wide and fontSize high, lines are fontSize * 1.2 apart, from the
//   top-left corner of the RectTransform's rect (no rect: no width or height limit). Word wrapping breaks at
//   the last space that fits. In Page overflow mode the lines are cut into pages of as many lines as the rect
//   height holds; only the characters of pageToDisplay are visible, each page laid out from the top.
// - Visible characters (not white space, on the shown page) get a quad of four vertices in meshInfo[0]
//   (bottom-left, top-left, top-right, bottom-right); characters at or past maxVisibleCharacters get alpha 0.
// - Words are runs of letters, digits and apostrophes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace TMPro
{
	internal static class TMP_TextLayout
	{
		private const char SpriteCharacter = '\uE000';
		private const float AdvanceRatio = 0.5f;
		private const float LineHeightRatio = 1.2f;

		private static readonly HashSet<string> Tags = new HashSet<string>
		{
			"b", "i", "u", "s", "color", "alpha", "size", "link", "sprite", "style", "align", "br", "font", "mark",
			"sup", "sub", "cspace", "indent", "line-height", "line-indent", "lowercase", "uppercase", "allcaps",
			"smallcaps", "margin", "mspace", "nobr", "page", "pos", "rotate", "voffset", "width", "gradient",
			"material", "space", "font-weight", "strikethrough", "underline"
		};

		private static readonly Dictionary<string, Color32> NamedColors = new Dictionary<string, Color32>
		{
			["black"] = new Color32(0, 0, 0, 255),
			["blue"] = new Color32(0, 0, 255, 255),
			["green"] = new Color32(0, 255, 0, 255),
			["orange"] = new Color32(255, 128, 0, 255),
			["purple"] = new Color32(160, 32, 240, 255),
			["red"] = new Color32(255, 0, 0, 255),
			["white"] = new Color32(255, 255, 255, 255),
			["yellow"] = new Color32(255, 255, 0, 255)
		};

		private struct Element
		{
			public char Character;
			public Color32 Color;
		}

		private struct Link
		{
			public string Id;
			public int First;
			public int Length;
		}

		public static TMP_TextInfo Generate(TMP_Text text, Mesh mesh)
		{
			var elements = new List<Element>();
			var links = new List<Link>();
			var source = text.richText ? ExpandStyles(text.text, text.styleSheet ?? TMP_Settings.defaultStyleSheet) : text.text;
			Parse(source, text.richText, text.color, elements, links);

			var rect = text.transform is RectTransform rectTransform ? rectTransform.rect : (Rect?)null;
			var advance = text.fontSize * AdvanceRatio;
			var lineHeight = text.fontSize * LineHeightRatio;
			var lines = BreakLines(elements, text.WordWrapping && rect.HasValue ? rect.Value.width : float.PositiveInfinity, advance);
			var linesPerPage = text.overflowMode == TextOverflowModes.Page && rect.HasValue
				? Math.Max(1, (int)Math.Floor(rect.Value.height / lineHeight))
				: int.MaxValue;
			var pageCount = linesPerPage == int.MaxValue ? 1 : (lines.Count + linesPerPage - 1) / linesPerPage;
			var shownPage = Math.Max(1, Math.Min(text.pageToDisplay, pageCount)) - 1;
			var left = rect?.xMin ?? 0f;
			var top = rect?.yMax ?? 0f;

			// Only one material and one mesh are built here, so a <sprite> is a quad in
			// meshInfo[0] like any other character, whereas TMP draws sprites with their sprite
			// asset's material in a separate sub-mesh and counts it in materialCount.
			var info = new TMP_TextInfo
			{
				characterCount = elements.Count,
				characterInfo = new TMP_CharacterInfo[elements.Count],
				pageCount = pageCount,
				pageInfo = new TMP_PageInfo[pageCount],
				materialCount = 1
			};
			var vertices = new List<Vector3>();
			var colors = new List<Color32>();
			for (var line = 0; line < lines.Count; line++)
			{
				var page = linesPerPage == int.MaxValue ? 0 : line / linesPerPage;
				var lineOnPage = linesPerPage == int.MaxValue ? line : line % linesPerPage;
				var y = top - lineOnPage * lineHeight;
				var x = left;
				foreach (var i in lines[line])
				{
					var e = elements[i];
					var visible = !char.IsWhiteSpace(e.Character) && page == shownPage;
					// Only these fields are set here, whereas TMP also fills in each character's
					// top-left corner, line number, page number and colour.
					var c = new TMP_CharacterInfo
					{
						character = e.Character,
						index = i,
						isVisible = visible,
						vertexIndex = vertices.Count,
						pointSize = text.fontSize,
						bottomLeft = new Vector3(x, y - text.fontSize, 0f),
						topRight = new Vector3(x + advance, y, 0f),
						bottomRight = new Vector3(x + advance, y - text.fontSize, 0f)
					};
					info.characterInfo[i] = c;
					if (visible)
					{
						vertices.Add(c.bottomLeft);
						vertices.Add(new Vector3(x, y, 0f));
						vertices.Add(c.topRight);
						vertices.Add(c.bottomRight);
						var color = e.Color;
						if (i >= text.maxVisibleCharacters)
							color.a = 0;
						for (var v = 0; v < 4; v++)
							colors.Add(color);
					}
					x += advance;
				}
			}
			for (var page = 0; page < pageCount; page++)
				info.pageInfo[page] = PageRange(lines, page, linesPerPage, elements.Count);

			mesh.vertices = vertices.ToArray();
			mesh.colors32 = colors.ToArray();
			info.meshInfo = new[] { new TMP_MeshInfo { mesh = mesh, vertices = vertices.ToArray(), colors32 = colors.ToArray() } };
			info.wordInfo = FindWords(elements);
			info.wordCount = info.wordInfo.Length;
			info.linkInfo = links.ConvertAll(l => new TMP_LinkInfo
			{
				textComponent = text,
				linkId = l.Id,
				linkTextfirstCharacterIndex = l.First,
				linkTextLength = l.Length
			}).ToArray();
			return info;
		}

		private static TMP_PageInfo PageRange(List<List<int>> lines, int page, int linesPerPage, int count)
		{
			var first = -1;
			var last = -1;
			for (var line = 0; line < lines.Count; line++)
			{
				if (linesPerPage != int.MaxValue && line / linesPerPage != page)
					continue;
				foreach (var i in lines[line])
				{
					if (first < 0)
						first = i;
					last = i;
				}
			}
			return first < 0
				? new TMP_PageInfo { firstCharacterIndex = count, lastCharacterIndex = count - 1 }
				: new TMP_PageInfo { firstCharacterIndex = first, lastCharacterIndex = last };
		}

		private static List<List<int>> BreakLines(List<Element> elements, float width, float advance)
		{
			var lines = new List<List<int>> { new List<int>() };
			for (var i = 0; i < elements.Count; i++)
			{
				var line = lines[lines.Count - 1];
				var c = elements[i].Character;
				if (c == '\n')
				{
					line.Add(i);
					lines.Add(new List<int>());
					continue;
				}
				if (!char.IsWhiteSpace(c) && line.Count > 0 && (line.Count + 1) * advance > width + 0.001f)
				{
					var space = line.FindLastIndex(j => char.IsWhiteSpace(elements[j].Character));
					var next = new List<int>();
					if (space >= 0 && space < line.Count - 1)
					{
						next.AddRange(line.GetRange(space + 1, line.Count - space - 1));
						line.RemoveRange(space + 1, line.Count - space - 1);
					}
					lines.Add(next);
					line = next;
				}
				line.Add(i);
			}
			if (lines.Count > 1 && lines[lines.Count - 1].Count == 0)
				lines.RemoveAt(lines.Count - 1);
			return lines;
		}

		private static TMP_WordInfo[] FindWords(List<Element> elements)
		{
			var words = new List<TMP_WordInfo>();
			var inWord = false;
			for (var i = 0; i < elements.Count; i++)
			{
				var c = elements[i].Character;
				var isWordCharacter = char.IsLetterOrDigit(c) || c == '\'' || c == '\u2019';
				if (isWordCharacter && !inWord)
					words.Add(new TMP_WordInfo { firstCharacterIndex = i });
				inWord = isWordCharacter;
			}
			return words.ToArray();
		}

		private static string ExpandStyles(string source, TMP_StyleSheet sheet)
		{
			if (sheet == null || source.IndexOf("style", StringComparison.OrdinalIgnoreCase) < 0)
				return source;
			var result = new StringBuilder();
			var open = new Stack<TMP_Style>();
			for (var i = 0; i < source.Length; i++)
			{
				if (source[i] == '<')
				{
					var end = source.IndexOf('>', i);
					if (end > i)
					{
						var tag = source.Substring(i + 1, end - i - 1);
						if (tag.StartsWith("style=", StringComparison.OrdinalIgnoreCase))
						{
							var style = sheet.GetStyle(Unquote(tag.Substring(6)));
							if (style != null)
							{
								open.Push(style);
								result.Append(style.styleOpeningDefinition);
								i = end;
								continue;
							}
						}
						else if (tag.Equals("/style", StringComparison.OrdinalIgnoreCase) && open.Count > 0)
						{
							result.Append(open.Pop().styleClosingDefinition);
							i = end;
							continue;
						}
					}
				}
				result.Append(source[i]);
			}
			return result.ToString();
		}

		private static void Parse(string source, bool richText, Color baseColor, List<Element> elements, List<Link> links)
		{
			var colors = new Stack<Color32>();
			colors.Push(baseColor);
			var openLink = -1;
			var noParse = false;
			for (var i = 0; i < source.Length; i++)
			{
				var c = source[i];
				if (richText && c == '<')
				{
					var end = source.IndexOf('>', i);
					if (end > i)
					{
						var tag = source.Substring(i + 1, end - i - 1);
						if (noParse)
						{
							if (tag.Equals("/noparse", StringComparison.OrdinalIgnoreCase))
							{
								noParse = false;
								i = end;
								continue;
							}
						}
						else if (ApplyTag(tag, elements, links, colors, ref openLink, ref noParse))
						{
							i = end;
							continue;
						}
					}
				}
				elements.Add(new Element { Character = c, Color = colors.Peek() });
			}
			if (openLink >= 0)
				CloseLink(links, openLink, elements.Count);
		}

		private static bool ApplyTag(string tag, List<Element> elements, List<Link> links, Stack<Color32> colors, ref int openLink, ref bool noParse)
		{
			var closing = tag.StartsWith("/");
			var body = closing ? tag.Substring(1) : tag;
			var nameEnd = body.IndexOfAny(new[] { '=', ' ' });
			var name = (nameEnd < 0 ? body : body.Substring(0, nameEnd)).Trim().ToLowerInvariant();
			var value = nameEnd >= 0 && body[nameEnd] == '=' ? Unquote(body.Substring(nameEnd + 1)) : null;
			if (!closing && name.StartsWith("#") && TryParseHex(name, out var hex))
			{
				colors.Push(hex);
				return true;
			}
			if (name == "noparse")
			{
				noParse = !closing;
				return true;
			}
			if (!Tags.Contains(name))
				return false;
			// Of the known tags, only <color>, hex colour tags, <link>, <sprite> and <br> do
			// anything here. <size>, <alpha>, <b>, <page>, <uppercase> and the rest are removed
			// without changing layout, case or colour, unlike TMP, where they change size, alpha,
			// weight, page breaks and case.
			switch (name)
			{
				case "color":
					if (closing)
					{
						if (colors.Count > 1)
							colors.Pop();
					}
					else if (value != null && (TryParseHex(value, out var color) || NamedColors.TryGetValue(value.ToLowerInvariant(), out color)))
						colors.Push(color);
					break;
				case "link":
					if (openLink >= 0)
						CloseLink(links, openLink, elements.Count);
					openLink = -1;
					if (!closing)
					{
						links.Add(new Link { Id = value ?? string.Empty, First = elements.Count });
						openLink = links.Count - 1;
					}
					break;
				case "sprite":
					if (!closing)
						elements.Add(new Element { Character = SpriteCharacter, Color = colors.Peek() });
					break;
				case "br":
					elements.Add(new Element { Character = '\n', Color = colors.Peek() });
					break;
			}
			return true;
		}

		private static void CloseLink(List<Link> links, int index, int end)
		{
			var link = links[index];
			link.Length = end - link.First;
			links[index] = link;
		}

		private static string Unquote(string value)
		{
			value = value.Trim();
			var space = value.StartsWith("\"") ? -1 : value.IndexOf(' ');
			if (space > 0)
				value = value.Substring(0, space);
			if (value.Length >= 2 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
				return value.Substring(1, value.Length - 2);
			if (value.Length >= 1 && value[0] == '"')
			{
				var close = value.IndexOf('"', 1);
				return close > 0 ? value.Substring(1, close - 1) : value.Substring(1);
			}
			return value;
		}

		private static bool TryParseHex(string value, out Color32 color)
		{
			color = default;
			if (!value.StartsWith("#"))
				return false;
			var hex = value.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
			{
				var expanded = new StringBuilder();
				foreach (var h in hex)
					expanded.Append(h).Append(h);
				hex = expanded.ToString();
			}
			if (hex.Length != 6 && hex.Length != 8)
				return false;
			if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var number))
				return false;
			if (hex.Length == 6)
				number = (number << 8) | 0xFF;
			color = new Color32((byte)(number >> 24), (byte)(number >> 16), (byte)(number >> 8), (byte)number);
			return true;
		}
	}
}
