/*
 * Reads a delimited text file line by line and returns three parallel results: the filtered
 * header, the list of distinct keys, and for each key the row it came from with the key column and
 * every unlisted column removed. The first line is always taken as the header. FilterHeader finds
 * the key column's position and the set of positions to drop, and FilterContent later applies that
 * same set to every kept row, so header and rows stay aligned. For example, header
 * "id,name,hp,extra" with keyHeader "id" and headers {"name","hp"} drops positions 0 and 3, giving
 * "name,hp", and row "7,Orc,10,x" yields key "7" and row "Orc,10".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Tools
{
    public static class CSVReaderUtils
    {

        /// <summary>
        /// Opens a file by a specific given path and keeps only the specified headers (the key header is removed from the content).
        /// Returns each unique key with its filtered row. Rows whose key is in skipKeyElements are skipped.
        /// </summary>
        public static (string headerFiltered, List<string> keys, List<string> rows) LoadKeyContentDataCSV(
             string path,
             char separator,
             string keyHeader,
             string[] headers,
             string[] skipKeyElements = null
            )
        {
            string header = "";
            List<string> keyData = new List<string>();
            List<string> contentData = new List<string>();

            int[] headerIndexesRemoved = null;
            int keyHeaderIndex = 0;

            bool headerRead = false;

            using (var reader = new StreamReader(path, Encoding.UTF8))
            {
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();

                    if (!headerRead)
                    {
                        // Sets the drop list and key position used for every later row; if
                        // keyHeader is not in the header, the position stays 0, so the first
                        // column serves as the key.
                        header = FilterHeader(line, separator, keyHeader, headers, out headerIndexesRemoved, out keyHeaderIndex);
                        headerRead = true;
                        continue;
                    }

                    // Blank or whitespace-only lines are ignored rather than treated as rows with
                    // an empty key.
                    if(!string.IsNullOrEmpty(line.Trim()))
                    {
                        // A plain Split on the separator, so quote characters are not given any
                        // special meaning here.
                        string[] contentRowReaded = line.Split(separator);
                        // Skips rows too short to contain a key cell.
                        if (contentRowReaded.Length <= keyHeaderIndex)
                        {
                            continue;
                        }

                        string keyContent = contentRowReaded[keyHeaderIndex].Trim();
                        if (string.IsNullOrEmpty(keyContent))
                        {
                            continue;
                        }

                        if(skipKeyElements != null && skipKeyElements.Contains(keyContent))
                        {
                            continue;
                        }

                        // Only the first row for a given key is kept, and later rows with the same
                        // trimmed key are dropped, which keeps keys[i] matched to rows[i].
                        if (!keyData.Contains(keyContent))
                        {
                            keyData.Add(keyContent);
                            // The untrimmed line is filtered, so cell contents keep their original
                            // spacing.
                            line = FilterContent(line, separator, headerIndexesRemoved);
                            contentData.Add(line);
                        }

                    }
                }
            }

            return (header, keyData, contentData);
        }



        /// <summary>
        /// Removes every header not listed in headers, and the key header, together with its content. Returns the header filtered.
        /// </summary>
        static string FilterHeader(string header, char separator, 
            string keyHeader, 
            string[] headers, out int[] indexesRemoved, out int keyHeaderIndex)
        {
            keyHeaderIndex = 0;
            List<int> indexesRemovedList = new List<int>();

            var headerSplit = header.Split(separator);
            for(int i = 0; i < headerSplit.Length; i++)
            {
                // Header names are compared exactly, with no trimming and with case mattering.
                if(headerSplit[i] == keyHeader)
                {
                    keyHeaderIndex = i;
                    indexesRemovedList.Add(i);
                }
                else if (!headers.Contains(headerSplit[i]))
                {
                    indexesRemovedList.Add(i);
                }
            }

            indexesRemoved = indexesRemovedList.ToArray();
            return FilterContent(header, separator, indexesRemoved);
        }

        static string FilterContent(string content, char separator, int[] headersIndexesToIgnore = null)
        {
            if (headersIndexesToIgnore.IsNullOrEmpty())
            {
                return content;
            }
            string[] contentSplit = content.Split(separator);
            List<string> resultBuilder = new List<string>();

            int index = 0;
            foreach(string contentElement in contentSplit)
            {
                if (!headersIndexesToIgnore.Contains(index))
                {
                    resultBuilder.Add(contentElement);
                }
                index++;
            }

            // Remaining cells keep their original order and are rejoined with the same separator.
            return String.Join(separator, resultBuilder);
        }

    }
}
