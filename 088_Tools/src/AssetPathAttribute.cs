/*
 * Attribute that attaches a path string to a type. GetPathFromAttribute reads it from T's own or
 * inherited attributes and returns null when none is applied.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Tools
{
    // Apply this attribute to a ScriptableObject to give it a path.
    public class AssetPathAttribute : Attribute
    {
        private readonly string _path;

        public AssetPathAttribute(string path)
        {
            _path = path;
        }

        public string Path => _path;

        public static string GetPathFromAttribute<T>()
        {
            // FirstOrDefault yields null when T lacks the attribute, and the null-conditional then
            // makes the result null instead of throwing.
            var path
                = ((AssetPathAttribute)typeof(T)
                    .GetCustomAttributes(typeof(AssetPathAttribute), true)
                    .FirstOrDefault())?
                .Path;
            return path;
        }
    }
}
