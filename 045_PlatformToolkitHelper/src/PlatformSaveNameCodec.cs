using System;
using System.Globalization;
using System.Text;

namespace PlatformToolkitHelper {
	/// <summary>
	/// Codifica los nombres de grupo (claves de guardado) en nombres de archivo que solo llevan
	/// minúsculas, dígitos y guiones. Los nombres terminados en <c>.data</c> lo pierden en la
	/// codificación y lo recuperan en la decodificación.
	/// <para>
	/// El guion actúa de signo de escape: "-0"=".", "-1"="/", "-2"="_", "-3"="-",
	/// "-9xxxx"=código de unidad hexadecimal, y las mayúsculas van en minúsculas precedidas de guion
	/// (las minúsculas sueltas quedan como están). El marcador "-4" al final indica que el nombre no
	/// llevaba la extensión <c>.data</c>.
	/// </para>
	/// </summary>
	internal static class PlatformSaveNameCodec {
		private const string DefaultExtension = ".data";
		/// <summary>
		/// No escape ever produces "-4", so finding it at the end is unambiguous.
		/// </summary>
		private const string NoDefaultExtensionMarker = "-4";

		/// <summary>
		/// Examples: "Save_1.data" → "-save-21"; "a.b" → "a-0b-4"; 'é' (U+00E9) → "-900e9".
		/// Characters are taken one UTF-16 unit at a time, so four hex digits always suffice.
		/// </summary>
		public static string Encode(string name) {
			bool hasDefaultExtension = name.EndsWith(DefaultExtension, StringComparison.Ordinal);
			if (hasDefaultExtension)
				name = name[..^DefaultExtension.Length];

			var encoded = new StringBuilder(name.Length + 8);
			foreach (var character in name) {
				if (character is >= 'a' and <= 'z' or >= '0' and <= '9') {
					encoded.Append(character);
				} else if (character == '.') {
					encoded.Append("-0");
				} else if (character == '/') {
					encoded.Append("-1");
				} else if (character == '_') {
					encoded.Append("-2");
				} else if (character == '-') {
					encoded.Append("-3");
				} else if (character is >= 'A' and <= 'Z') {
					encoded.Append('-').Append(char.ToLowerInvariant(character));
				} else {
					encoded.Append("-9").Append(((int)character).ToString("x4"));
				}
			}

			if (!hasDefaultExtension)
				encoded.Append(NoDefaultExtensionMarker);

			return encoded.ToString();
		}

		public static bool TryDecode(string encodedName, out string name) {
			name = null;

			// An empty input fails, but Encode("") gives "-4", which decodes to "".
			if (string.IsNullOrEmpty(encodedName))
				return false;

			bool hasDefaultExtension = !encodedName.EndsWith(NoDefaultExtensionMarker, StringComparison.Ordinal);
			int contentEnd = hasDefaultExtension ? encodedName.Length : encodedName.Length - NoDefaultExtensionMarker.Length;

			var decoded = new StringBuilder(contentEnd + DefaultExtension.Length);
			for (int i = 0; i < contentEnd; i++) {
				char character = encodedName[i];

				if (character is >= 'a' and <= 'z' or >= '0' and <= '9') {
					decoded.Append(character);
					continue;
				}

				// A '-' as the last content character has no escape to read, so decoding fails.
				if (character != '-' || i + 1 >= contentEnd)
					return false;

				char escape = encodedName[++i];
				// Escapes mirror Encode. After "-9", exactly four lowercase hex digits are
				// required. HexNumber parsing alone would also accept uppercase and spaces, so
				// this check keeps each name to a single encoding.
				if (escape == '0') {
					decoded.Append('.');
				} else if (escape == '1') {
					decoded.Append('/');
				} else if (escape == '2') {
					decoded.Append('_');
				} else if (escape == '3') {
					decoded.Append('-');
				} else if (escape is >= 'a' and <= 'z') {
					decoded.Append(char.ToUpperInvariant(escape));
				} else if (escape == '9' && i + 4 < contentEnd
				           && int.TryParse(encodedName.Substring(i + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int codePoint)
				           && IsLowerHex(encodedName, i + 1, 4)) {
					decoded.Append((char)codePoint);
					i += 4;
				} else {
					return false;
				}
			}

			if (hasDefaultExtension)
				decoded.Append(DefaultExtension);

			name = decoded.ToString();
			return true;
		}

		/// <summary>
		/// The caller has already checked that text[start..start+count) is in range.
		/// </summary>
		private static bool IsLowerHex(string text, int start, int count) {
			for (int i = start; i < start + count; i++) {
				char character = text[i];
				bool isHex = character is >= '0' and <= '9' or >= 'a' and <= 'f';
				if (!isHex)
					return false;
			}
			return true;
		}
	}
}
