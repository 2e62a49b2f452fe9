/*
 * Reads and writes objects as JSON files, optionally stored as Base64 of the UTF-8 text. WriteJson
 * serializes, encodes if asked and overwrites the file; Load reads through ReadJson and
 * deserializes, so both flags must match those the file was written with.
 */
using System;
using System.IO;
using System.Text;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UnityEngine;

namespace Tools
{
	public static partial class JsonFileHelper
	{
		[CanBeNull]
		public static T Load<T>(string filePath, bool isBase64, bool useUnitySerialization)
		{
			string data = ReadJson(filePath, isBase64);
			if (string.IsNullOrEmpty(data))
			{
				return default(T);
			}

			return Deserialize<T>(data, useUnitySerialization);
		}

		[CanBeNull]
		public static string ReadJson(string path, bool isBase64)
		{
			// A missing file yields an empty string and undecodable Base64 yields null; Load turns
			// both into default(T).
			if (!File.Exists(path))
			{
				return "";
			}

			string jsonBase64 = File.ReadAllText(path, Encoding.UTF8);

			if (isBase64)
			{
				try
				{
					byte[] jsonBytes = Convert.FromBase64String(jsonBase64);
					return Encoding.UTF8.GetString(jsonBytes);
				}
				catch (Exception)
				{
					return null;
				}
			}
			else
			{
				return jsonBase64;
			}
		}
		
		public static void WriteJson(object data, string path, bool isBase64, bool useUnitySerialization, bool enableLog)
		{
			string json = Serialize(data, useUnitySerialization);

			if (isBase64)
			{
				byte[] jsonBytes = Encoding.UTF8.GetBytes(json);
				json = Convert.ToBase64String(jsonBytes);
			}
			
			File.WriteAllText(path, json, Encoding.UTF8);
		}
	}
}
