using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

/// Generic CSV parser for Unity — reads any CSV into a List<T> automatically.
///
/// Supports string, int, float, double, long, bool, DateTime, enum, Vector2, Vector3
/// Handles quoted fields, escaped quotes, configurable key column, \r\n and \n
///
/// Example:
///   public class PlayerData {
///       [CSVColumn("id")]          public int   Id;
///       [CSVColumn("name")]        public string Name;
///       [CSVColumn("score")]       public float Score;
///       [CSVColumn("isHost")]      public bool  IsHost;
///       [CSVColumn("spawnPos")]    public Vector3 SpawnPos;
///       [CSVColumn("startedAt")]   public DateTime StartedAt;
///   }
///
///   // CSV content:
///   // id,name,score,isHost,spawnPos,startedAt
///   // 1,Alice,9500.0,1,1.0;2.0;3.0,2026-01-01 08:00:00
///
///   List<PlayerData> list = CSVParser.Parse<PlayerData>(csvText);
///   List<PlayerData> list = CSVParser.ParseFile<PlayerData>(filePath);
///   List<PlayerData> list = CSVParser.ParseResource<PlayerData>("DataFiles/scores"); // Resources/DataFiles/scores.csv

namespace Tools
{
    /// <summary>
    /// Maps CSV rows onto new T instances using header names matched case-insensitively to
    /// CSVColumn members.
    /// </summary>
    public static class CSVParser
    {
        /// Parses CSV text into a List<T>, mapping columns to fields/properties marked with [CSVColumn("headerName")].
        /// char delimiter = CSV separator (default: ',')
        /// string keyColumn = optional — header name of the key column; rows with null/empty key are skipped
        public static List<T> Parse<T>(string csvText, char delimiter = ',', string keyColumn = null) where T : new()
        {
            if (string.IsNullOrEmpty(csvText))
            {
                Debug.LogWarning("[CSVParser] Input text is null or empty.");
                return new List<T>();
            }

            var rawRows = SplitRows(csvText, delimiter);

            // The first row is always treated as the header, so a single row yields an empty list.
            if (rawRows.Count < 2)
            {
                Debug.LogWarning("[CSVParser] CSV has no data rows (only a header or is empty).");
                return new List<T>();
            }

            var header = rawRows[0];
            var map = BuildMap<T>(header);

            int keyColIndex = -1;

            if (!string.IsNullOrEmpty(keyColumn))
            {
                // Header names are trimmed and compared ignoring case; the first matching column
                // wins.
                keyColIndex = Array.FindIndex(header,
                    h => string.Equals(h.Trim(), keyColumn, StringComparison.OrdinalIgnoreCase));

                if (keyColIndex < 0)
                    Debug.LogWarning($"[CSVParser] Key column '{keyColumn}' not found in header. All rows will be included.");
            }

            var result = new List<T>(rawRows.Count - 1);

            // Row indexes in warnings count from the header as row 0, after blank lines have been
            // dropped by the splitter.
            for (int r = 1; r < rawRows.Count; r++)
            {
                var values = rawRows[r];

                // skip row if key column exists and value is missing/empty
                if (keyColIndex >= 0 && (keyColIndex >= values.Length || string.IsNullOrWhiteSpace(values[keyColIndex])))
                    continue;

                // Boxed once so that reflective sets also persist when T is a struct.
                object obj = new T();

                // Short rows leave the remaining members at their defaults, and extra cells beyond
                // the header are ignored.
                for (int c = 0; c < map.Length && c < values.Length; c++)
                {
                    var m = map[c];
                    if (m == null) continue;

                    // A bad cell only logs a warning, and the row is still added with that member
                    // left at its default.
                    try
                    {
                        m.SetValue(obj, values[c].Trim());
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning($"[CSVParser] Row {r}, col {c} ('{header[c]}'): {e.Message}");
                    }
                }

                result.Add((T)obj);
            }

            return result;
        }

        // ── Convenience overloads ────────────────────────────────────────────

        public static List<T> ParseFile<T>(string filePath, char delimiter = ',', string keyColumn = null
        ) where T : new()
        {
            // A missing file logs an error and returns an empty list rather than throwing.
            if (!File.Exists(filePath))
            {
                Debug.LogError($"[CSVParser] File not found: {filePath}");
                return new List<T>();
            }

            return Parse<T>(File.ReadAllText(filePath), delimiter, keyColumn);
        }

        public static List<T> ParseResource<T>(string resourcePath, char delimiter = ',', string keyColumn = null) where T : new()
        {
            // The path is relative to a Resources folder and has no file extension.
            var asset = Resources.Load<TextAsset>(resourcePath);
            if (asset == null)
            {
                Debug.LogError($"[CSVParser] TextAsset not found in Resources: {resourcePath}");
                return new List<T>();
            }

            return Parse<T>(asset.text, delimiter, keyColumn);
        }

        // ── Attribute ────────────────────────────────────────────────────────

        /// Marks a field or property and maps it to the matching CSV header.
        [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
        public class CSVColumnAttribute : Attribute
        {
            public string Name { get; }

            public CSVColumnAttribute(string name)
            {
                Name = name;
            }
        }

        // ── Internal: member map ─────────────────────────────────────────────

        private class MemberMap
        {
            private readonly FieldInfo _field;
            private readonly PropertyInfo _prop;

            public MemberMap(FieldInfo f) { _field = f; }
            public MemberMap(PropertyInfo p) { _prop = p; }

            /// <summary>
            /// Chooses the field or property type, converts the raw text to it, then assigns it.
            /// </summary>
            public void SetValue(object obj, string raw)
            {
                var type = _field != null ? _field.FieldType : _prop.PropertyType;
                var val = Convert(raw, type);

                if (_field != null) _field.SetValue(obj, val);
                else _prop.SetValue(obj, val);
            }
        }

        // ── Internal: build reflection map from header row ───────────────────

        private static MemberMap[] BuildMap<T>(string[] header)
        {
            var type = typeof(T);
            var map = new MemberMap[header.Length];

            // collect all [CSVColumn] fields and properties indexed by CSV column name
            var lookup = new Dictionary<string, MemberMap>(StringComparer.OrdinalIgnoreCase);

            // Only public instance members are mapped; read-only properties are skipped.
            foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var attr = f.GetCustomAttribute<CSVColumnAttribute>();
                // When two members share a column name, the later one replaces the earlier, and
                // properties replace fields.
                if (attr != null) lookup[attr.Name] = new MemberMap(f);
            }

            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanWrite) continue;
                var attr = p.GetCustomAttribute<CSVColumnAttribute>();
                if (attr != null) lookup[attr.Name] = new MemberMap(p);
            }

            // map each CSV header to its member (null = column ignored)
            for (int i = 0; i < header.Length; i++)
                map[i] = lookup.TryGetValue(header[i].Trim(), out var m) ? m : null;

            return map;
        }

        // ── Internal: type conversion ────────────────────────────────────────

        private static object Convert(string raw, Type t)
        {
            // Integer, long, DateTime and enum parsing use the current culture, while float and
            // double use the invariant culture.
            if (t == typeof(string)) return raw;
            if (t == typeof(int)) return int.Parse(raw);
            if (t == typeof(float)) return float.Parse(raw, CultureInfo.InvariantCulture);
            if (t == typeof(double)) return double.Parse(raw, CultureInfo.InvariantCulture);
            if (t == typeof(long)) return long.Parse(raw);
            if (t == typeof(bool)) return ParseBool(raw);
            // DateTime.Parse follows the current culture, so date order may vary with the device
            // settings.
            if (t == typeof(DateTime)) return DateTime.Parse(raw);
            if (t == typeof(Vector2)) return ParseVector2(raw);
            if (t == typeof(Vector3)) return ParseVector3(raw);
            // Enum names are matched ignoring case, and numeric text is also accepted by
            // Enum.Parse.
            if (t.IsEnum) return Enum.Parse(t, raw, true);

            throw new NotSupportedException($"Type '{t.Name}' is not supported by CSVParser.");
        }

        private static bool ParseBool(string raw)
        {
            // Accepts 1, yes or true and 0, no or false in any case; anything else throws and is
            // logged by the caller.
            raw = raw.Trim().ToLowerInvariant();

            return raw == "1" || raw == "yes" || raw == "true" ? true
                 : raw == "0" || raw == "no" || raw == "false" ? false
                 : throw new FormatException($"Cannot parse '{raw}' as bool.");
        }

        // Vector format: "x;y" or "x;y;z"
        private static Vector2 ParseVector2(string raw)
        {
            // Extra components after the needed count are ignored. Example: "1;2;3" read as a
            // Vector2 gives (1, 2).
            var p = raw.Split(';');
            if (p.Length < 2) throw new FormatException($"Vector2 needs 'x;y', got '{raw}'.");
            return new Vector2(
                float.Parse(p[0].Trim(), CultureInfo.InvariantCulture),
                float.Parse(p[1].Trim(), CultureInfo.InvariantCulture));
        }

        private static Vector3 ParseVector3(string raw)
        {
            var p = raw.Split(';');
            if (p.Length < 3) throw new FormatException($"Vector3 needs 'x;y;z', got '{raw}'.");
            return new Vector3(
                float.Parse(p[0].Trim(), CultureInfo.InvariantCulture),
                float.Parse(p[1].Trim(), CultureInfo.InvariantCulture),
                float.Parse(p[2].Trim(), CultureInfo.InvariantCulture));
        }

        // ── State machine CSV splitter ───────────────────────────────────────
        // Handles: quoted fields, escaped "" inside quotes, \r\n line endings

        private static List<string[]> SplitRows(string text, char delimiter)
        {
            // Splits on the delimiter and on line breaks outside quotes, so a quoted field may
            // span several lines.
            var rows = new List<string[]>();
            var currentRow = new List<string>();
            var sb = new StringBuilder();
            bool inQuotes = false, atFieldStart = true;
            int len = text.Length;

            for (int i = 0; i < len; i++)
            {
                char c = text[i];

                if (inQuotes)
                {
                    if (c == '"')
                    {
                        // A doubled quote inside quotes yields one literal quote and consumes both
                        // characters.
                        if (i + 1 < len && text[i + 1] == '"') { sb.Append('"'); i++; }
                        else inQuotes = false; // closing quote
                    }
                    else sb.Append(c);
                }
                else
                {
                    // A quote opens quoting only at the start of a field; elsewhere it is kept as
                    // a normal character.
                    if (c == '"' && atFieldStart)
                    {
                        inQuotes = true;
                        atFieldStart = false;
                    }
                    else if (c == delimiter)
                    {
                        currentRow.Add(sb.ToString());
                        sb.Clear();
                        atFieldStart = true;
                    }
                    else if (c == '\n' || c == '\r')
                    {
                        // Treats CRLF as one line break; a lone CR or LF also ends the row.
                        if (c == '\r' && i + 1 < len && text[i + 1] == '\n') i++;
                        currentRow.Add(sb.ToString());
                        sb.Clear();
                        // A row holding one empty field is dropped, so blank lines produce no row.
                        if (currentRow.Count > 0 && !(currentRow.Count == 1 && currentRow[0] == ""))
                            rows.Add(currentRow.ToArray());
                        currentRow.Clear();
                        atFieldStart = true;
                    }
                    else { sb.Append(c); atFieldStart = false; }
                }
            }

            // flush last field / row (no trailing newline)
            currentRow.Add(sb.ToString());
            if (currentRow.Count > 0 && !(currentRow.Count == 1 && currentRow[0] == ""))
                rows.Add(currentRow.ToArray());

            return rows;
        }
    }
}
