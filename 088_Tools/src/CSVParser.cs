using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Tools
{
    /// <summary>
    /// CSV parser that maps rows into typed objects using attributes, fields or properties.
    /// Supported value types: string, int, float, double, long, bool, DateTime, Vector2, Vector3, enums (any type).
    ///
    /// Usage (attributes on fields or properties):
    ///   class Hero { [CSVColumn("Nombre")] public string Name; [CSVColumn("Nivel")] public int Level; }
    ///   var heroes = CSVParser.Parse&lt;Hero&gt;(csvText);  // first row of csvText is the header
    ///
    /// The first CSV row is always treated as the header.
    /// Columns not declared as a [CSVColumn] field/property in T are silently ignored.
    /// </summary>
    public static class CSVParser
    {
        // ── Attribute ──────────────────────────────────────────────────────────────

        /// <summary>Maps a CSV header name to a field or writable property.</summary>
        [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
        public class CSVColumnAttribute : Attribute
        {
            /// <summary>
            /// Matched against each header cell after trimming it, ignoring case, so "nombre" and "
            /// Nombre " both map here.
            /// </summary>
            public string Name { get; }
            public CSVColumnAttribute(string name) => Name = name;
        }

        // ── Internal member wrapper ───────────────────────────────────────────────

        private class MemberMap
        {
            private readonly FieldInfo    _field;
            private readonly PropertyInfo _prop;

            public MemberMap(FieldInfo f)    => _field = f;
            public MemberMap(PropertyInfo p) => _prop  = p;

            /// <summary>
            /// Exactly one of the two members is set, because each constructor assigns only one of
            /// them.
            /// </summary>
            public void SetValue(object obj, string raw)
            {
                var targetType = _field != null ? _field.FieldType : _prop.PropertyType;
                // Throws on text that cannot be parsed or on an unsupported type. Parse catches
                // this per cell, so the member keeps its default value.
                object val = CSVParser.Convert(raw, targetType);
                if (_field != null) _field.SetValue(obj, val);
                else                _prop .SetValue(obj, val);
            }
        }

        // ── Public API ────────────────────────────────────────────────────────────

        /// <summary>
        /// Parses CSV text into a list of T objects.
        /// </summary>
        /// <param name="csvText">Raw CSV string. First row = header.</param>
        /// <param name="delimiter">Column separator. Default: comma.</param>
        /// <param name="keyColumn">Optional header name of a key column; rows with an empty value in it are skipped.
        /// If not specified, all data rows are included.</param>
        public static List<T> Parse<T>(string csvText, char delimiter = ',', string keyColumn = null) where T : new()
        {
            // Empty input returns an empty list and logs a warning instead of throwing.
            if (string.IsNullOrEmpty(csvText))
            {
                Debug.LogWarning("[CSVParser] Input text is null or empty.");
                return new List<T>();
            }

            List<string[]> rows = SplitRows(csvText, delimiter);

            // A header with no data rows also yields an empty list. Blank lines are already
            // dropped by SplitRows, so they do not count as rows.
            if (rows.Count < 2) // need at least header + 1 data row
            {
                Debug.LogWarning("[CSVParser] CSV has no data rows (only a header or is empty).");
                return new List<T>();
            }

            string[] header = rows[0];

            // Build header → MemberMap array from T's [CSVColumn] members
            MemberMap[] map = BuildMap<T>(header);

            int keyColumnIndex = -1;
            if (!string.IsNullOrEmpty(keyColumn))
            {
                // Uses the same trim and case-insensitive match as BuildMap, so the key column is
                // found under the same spelling as a mapped column.
                keyColumnIndex = Array.FindIndex(header,
                    h => string.Equals(h.Trim(), keyColumn, StringComparison.OrdinalIgnoreCase));
                if (keyColumnIndex < 0)
                {
                    Debug.LogWarning($"[CSVParser] Key column '{keyColumn}' not found in header. All rows will be included.");
                }
            }

            // The capacity assumes every data row is kept. Rows skipped for an empty key just
            // leave it unused.
            var result = new List<T>(rows.Count - 1); // max size

            for (int r = 1; r < rows.Count; r++)
            {
                string[] cells = rows[r];

                // Skip rows without a key value
                if (keyColumnIndex >= 0)
                { 
                    // A row too short to reach the key column counts as keyless. Whitespace-only
                    // keys count as empty too.
                    if (keyColumnIndex >= cells.Length || string.IsNullOrWhiteSpace(cells[keyColumnIndex]))
                    {
                        continue;
                    }
                }

                // Boxed once so that reflective sets also persist when T is a struct.
                object item = new T();

                // Extra cells past the header are ignored. A short row leaves its trailing members
                // at their default values.
                for (int c = 0; c < map.Length && c < cells.Length; c++)
                {
                    var member = map[c];
                    if (member == null) continue; // unmapped column → ignored

                    try
                    {
                        // Trimming here also strips spaces that SplitRows kept inside quotes, e.g.
                        // "  a  " becomes a.
                        member.SetValue(item, cells[c].Trim());
                    }
                    catch (Exception ex)
                    {
                        // The row index counts data rows from 1, with the header as 0. A quoted
                        // newline makes it differ from the file line number.
                        Debug.LogWarning($"[CSVParser] Row {r}, col {c} ('{header[c]}'): {ex.Message}");
                    }
                }

                // The row is added even when some or all of its cells failed to convert.
                result.Add((T)item);
            }

            return result;
        }

        /// <summary>Convenience overload that reads a file from disk.</summary>
        public static List<T> ParseFile<T>(string filePath, char delimiter = ',', string keyColumn = null) where T : new()
        {
            if (!File.Exists(filePath))
            {
                Debug.LogError($"[CSVParser] File not found: {filePath}");
                return new List<T>();
            }
            return Parse<T>(File.ReadAllText(filePath), delimiter, keyColumn);
        }

        /// <summary>Convenience overload that reads a Unity Resources TextAsset.</summary>
        public static List<T> ParseResource<T>(string resourcePath, char delimiter = ',', string keyColumn = null) where T : new()
        {
            var asset = Resources.Load<TextAsset>(resourcePath);
            if (asset == null)
            {
                Debug.LogError($"[CSVParser] TextAsset not found in Resources: {resourcePath}");
                return new List<T>();
            }
            return Parse<T>(asset.text, delimiter, keyColumn);
        }

        // ── Private helpers ───────────────────────────────────────────────────────

        /// <summary>
        /// Reflects members of T that have a [CSVColumn] attribute and builds
        /// a parallel array (indexed by column position) of MemberMaps or null.
        /// </summary>
        private static MemberMap[] BuildMap<T>(string[] header)
        {
            Type type = typeof(T);
            var map = new MemberMap[header.Length];

            // Collect attribute-based candidates
            var candidates = new Dictionary<string, MemberMap>(StringComparer.OrdinalIgnoreCase);

            foreach (var fi in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var attr = fi.GetCustomAttribute<CSVColumnAttribute>();
                // If two members claim the same column name (ignoring case), the one scanned later
                // wins. Properties are scanned after fields, so a property overrides a field.
                if (attr != null)
                    candidates[attr.Name] = new MemberMap(fi);
            }

            foreach (var pi in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Read-only properties are skipped even when they carry the attribute.
                if (!pi.CanWrite) continue;
                var attr = pi.GetCustomAttribute<CSVColumnAttribute>();
                if (attr != null)
                    candidates[attr.Name] = new MemberMap(pi);
            }

            // Assign to each CSV column (null = ignore)
            for (int c = 0; c < header.Length; c++)
            {
                string h = header[c].Trim();
                // Duplicate header names map to the same member. Parse walks columns in order, so
                // the rightmost duplicate's value is kept.
                map[c] = candidates.TryGetValue(h, out var m) ? m : null;
            }

            return map;
        }

        /// <summary>
        /// Splits csvText into columns respecting RFC 4180 quoting rules:
        /// - Fields starting with <c>"</c> are treated as quoted.
        /// - Inside a quoted field <c>""</c> is an escaped double-quote and the delimiter is literal.
        /// - Unquoted fields are taken as-is (trimming is done by the caller).
        /// Newlines inside quoted fields are kept as part of the field value.
        /// </summary>
        private static List<string[]> SplitRows(string text, char delimiter)
        {
            var result = new List<string[]>();
            var fields = new List<string>();
            var sb = new System.Text.StringBuilder();
            bool inQuotes  = false;
            // A quote opens a quoted field only as the first character of a cell. A quote later in
            // an unquoted cell is kept as a literal character.
            bool atCellStart = true;

            int len = text.Length;
            for (int i = 0; i < len; i++)
            {
                char ch = text[i];

                if (inQuotes)
                {
                    if (ch == '"')
                    {
                        // Looks ahead one character: "" inside quotes yields one quote, and the
                        // second is skipped.
                        if (i + 1 < len && text[i + 1] == '"')
                        {
                            sb.Append('"');  // escaped ""
                            i++;
                        }
                        else
                            inQuotes = false; // closing quote
                    }
                    else
                        sb.Append(ch);
                }
                else
                {
                    if (ch == '"' && atCellStart)
                    {
                        inQuotes   = true;
                        atCellStart = false;
                    }
                    else if (ch == delimiter)
                    {
                        fields.Add(sb.ToString()); sb.Clear();
                        atCellStart = true;
                    }
                    else if (ch == '\n' || ch == '\r')
                    {
                        // CRLF is consumed as one break, and a lone CR also ends a row.
                        if (ch == '\r' && i + 1 < len && text[i + 1] == '\n') i++; // CRLF
                        fields.Add(sb.ToString()); sb.Clear();
                        // A blank line gives a single empty field and is dropped. A line of only
                        // delimiters is kept, e.g. ",," gives three empty fields, as is a line of
                        // spaces.
                        if (fields.Count > 0 && (fields.Count != 1 || fields[0] != ""))
                            result.Add(fields.ToArray());
                        fields.Clear();
                        atCellStart = true;
                    }
                    else
                    {
                        // Text after a closing quote joins the same field, e.g. "ab"c reads as
                        // abc.
                        sb.Append(ch);
                        atCellStart = false;
                    }
                }
            }

            // Last field / row
            fields.Add(sb.ToString());
            // A trailing newline leaves one empty field here, which is dropped. An unclosed quote
            // runs to the end of the text and is kept as the last field.
            if (fields.Count > 0 && (fields.Count != 1 || fields[0] != ""))
                result.Add(fields.ToArray());

            return result;
        }

        /// <summary>
        /// Converts a raw string to the target System.Type.
        /// Supports: string, int, float, double, long, bool, DateTime,
        /// Vector2, Vector3, and all enums.
        /// </summary>
        private static object Convert(string raw, Type t)
        {
            if (t == typeof(string)) return raw;
            // int, long and DateTime parse with the current culture. float and double use the
            // invariant culture, so "1.5" reads the same on every locale.
            if (t == typeof(int)) return int.Parse(raw);
            if (t == typeof(float)) return float.Parse(raw, CultureInfo.InvariantCulture);
            if (t == typeof(double)) return double.Parse(raw, CultureInfo.InvariantCulture);
            if (t == typeof(long)) return long.Parse(raw);
            if (t == typeof(bool)) return ParseBool(raw);
            if (t == typeof(DateTime)) return DateTime.Parse(raw);
            if (t == typeof(Vector2)) return ParseVector2(raw);
            if (t == typeof(Vector3)) return ParseVector3(raw);
            // Enum.Parse also accepts numeric text and comma-separated names for flag enums.
            if (t.IsEnum) return Enum.Parse(t, raw, ignoreCase: true);

            // Nullable and other types end here. Parse logs the exception and keeps the member's
            // default.
            throw new NotSupportedException($"Type '{t.Name}' is not supported by CSVParser.");
        }

        /// <summary>Accepts: true/false, 1/0, yes/no (case-insensitive).</summary>
        private static bool ParseBool(string raw)
        {
            raw = raw.Trim().ToLowerInvariant();
            if (raw == "1" || raw == "yes" || raw == "true")  return true;
            if (raw == "0" || raw == "no"  || raw == "false") return false;
            throw new FormatException($"Cannot parse '{raw}' as bool.");
        }

        /// <summary>Accepts "x;y" (semicolon separator to avoid CSV delimiter conflicts).</summary>
        private static Vector2 ParseVector2(string raw)
        {
            // Expected format: "x;y"  — semicolon avoids CSV delimiter collision
            var parts = raw.Split(';');
            // Parts beyond the second are ignored, e.g. "1;2;3" gives (1, 2).
            if (parts.Length < 2) throw new FormatException($"Vector2 needs 'x;y', got '{raw}'.");

            return new Vector2(
                float.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
                float.Parse(parts[1].Trim(), CultureInfo.InvariantCulture));
        }

        /// <summary>Accepts "x;y;z" (semicolon separator to avoid CSV delimiter conflicts).</summary>
        private static Vector3 ParseVector3(string raw)
        {
            // Expected format: "x;y;z"  — semicolon avoids CSV delimiter collision
            var parts = raw.Split(';');
            // Parts beyond the third are ignored. Each part is trimmed, so "1; 2; 3" is accepted.
            if (parts.Length < 3) throw new FormatException($"Vector3 needs 'x;y;z', got '{raw}'.");

            return new Vector3(
                float.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
                float.Parse(parts[1].Trim(), CultureInfo.InvariantCulture),
                float.Parse(parts[2].Trim(), CultureInfo.InvariantCulture));
        }
    }
}
