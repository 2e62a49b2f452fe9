/*
 * Wraps loading, saving and in-place element editing for LINQ to XML documents. LoadXMLFile checks
 * that the file exists first, so a missing path raises FileNotFoundException with the path in its
 * message. SetElementValue walks a slash-separated chain of child element names from the root and
 * overwrites the last element's value, throwing if the root or any step is missing.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Tools
{
    public static class XMLUtils
    {
        public static XDocument LoadXMLFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException($"File not found at path: {filePath}");
            }

            return XDocument.Load(filePath);
        }

        public static void SaveXMLFile(XDocument document, string filePath)
        {
            document.Save(filePath);
        }

        public static void SetElementValue(this XDocument document, string relativePath, string value)
        {
            var root = document.Root;
            if (root == null)
            {
                throw new InvalidOperationException("The file does not have a root element.");
            }

            var targetElement = root;
            var parts = relativePath.Split(new[] { '/' }, StringSplitOptions.None);

            // Traverse the path parts and get to the final element
            foreach (var part in parts)
            {
                // Follows only the first child with this name, so "Audio/Volume" goes from the
                // root to Audio and then to Volume.
                targetElement = targetElement.Element(part);
                if (targetElement == null)
                {
                    throw new InvalidOperationException($"Could not find element at path '{root.Name}/{relativePath}'.");
                }
            }

            // Set the value of the found element
            targetElement.Value = value;
        }
    }
}
