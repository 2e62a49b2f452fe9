/*
 * Reads a separated text file line by line and keeps one row per unique key. The first line is the
 * header: the key column and any column not listed are dropped from it, and their positions are
 * recorded. Each later line yields its key from the recorded key position. The same positions are
 * then stripped from the line. The method returns the filtered header, the keys in file order, and
 * the filtered rows, which line up by index with the keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using System.Text;
using System.Linq;
using Debug = UnityEngine.Debug;

namespace Tools
{
    public static class CSVReaderUtils
    {
        public static (string, List<string>, List<string>) LoadKeyContentDataCSV(string path, char separator, string keyHeader, string[] headers,
            string[] skipKeyElements = null)
        {
            string header = "";
            List<string> contents = new List<string>();
            List<string> keys = new List<string>();

            int[] indexesRemoved = null;
            int keyHeaderIndex = 0;

            bool firstLineRead = false;

            using var reader = new StreamReader(path, Encoding.UTF8);

            while (!reader.EndOfStream)
            {
                string line = reader.ReadLine();

                if (!firstLineRead)
                {
                    // Header
                    header = FilterHeader(line, separator, keyHeader, headers, out indexesRemoved, out keyHeaderIndex);
                    firstLineRead = true;
                    continue;
                }


                if (string.IsNullOrEmpty(line.Trim()))
                {
                    continue;
                }

                string[] splits = line.Split(separator);

                // Rows too short to hold the key column are skipped.
                if (splits.Length <= keyHeaderIndex)
                {
                    continue;
                }

                string key = splits[keyHeaderIndex].Trim();

                if (string.IsNullOrEmpty(key))
                {
                    continue;
                }

                if (skipKeyElements != null && skipKeyElements.Contains(key))
                {
                    continue;
                }

                // Only the first row with a given key is kept. Later rows with the same key are
                // dropped whole, not merged.
                if (keys.Contains(key))
                {
                    continue;
                }

                keys.Add(key);


                // The removed positions come from the header and are applied by position, so every
                // row must keep the header's column order.
                line = FilterContent(line, separator, indexesRemoved);

                contents.Add(line);
            }

            return (header, keys, contents);
        }

        private static string FilterHeader(string header, char separator, string keyHeader, string[] headers, out int[] indexesRemoved, out int keyHeaderIndex)
        {
            // If no column matches keyHeader, the index stays 0, and column 0 is read as the key
            // even though it is not removed.
            keyHeaderIndex = 0;
            List<int> indexesToRemove = new List<int>();

            var splits = header.Split(separator);

            for (int i = 0; i < splits.Length; i++)
            {
                // Names are compared exactly: case-sensitive and untrimmed, against both keyHeader
                // and headers.
                if (splits[i] == keyHeader)
                {
                    keyHeaderIndex = i;
                    indexesToRemove.Add(i);
                }
                else if (!headers.Contains(splits[i]))
                {
                    indexesToRemove.Add(i);
                }
            }

            indexesRemoved = indexesToRemove.ToArray();
            return FilterContent(header, separator, indexesRemoved);
        }

        private static string FilterContent(string content, char separator, int[] headersIndexesToIgnore = null)
        {
            if (headersIndexesToIgnore.IsNullOrEmpty())
            {
                return content;
            }

            // Example: header "id,name,x" with keyHeader "id" and headers ["name"] removes
            // positions 0 and 2, leaving "name". The row "7,Bob,3" then gives key "7" and content
            // "Bob".
            var contents = content.Split(separator);
            List<string> filteredContent = new List<string>();

            int index = 0;
            foreach (var c in contents)
            {
                if (!headersIndexesToIgnore.Contains(index))
                {
                    filteredContent.Add(c);
                }

                index++;
            }

            return string.Join(separator, filteredContent);
        }
    }
}
