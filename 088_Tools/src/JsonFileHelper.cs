/*
 * Converts objects to and from JSON bytes, using either Unity's JsonUtility or Newtonsoft.Json
 * depending on a flag, with optional Base64 wrapping. On the write side, ToJsonFileBytes
 * serializes, optionally Base64-encodes, then writes UTF-8 bytes. On the read side, Load reads
 * UTF-8 text with ReadJson, undoes the Base64 step, and deserializes. The same isBase64 and
 * useUnitySerialization values must be used on both sides for a round trip.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using UnityEngine;
using Newtonsoft.Json;

namespace Tools
{
    public static partial class JsonFileHelper
    {
        public static T Deserialize<T>(string json, bool useUnitySerialization)
        {
            if (useUnitySerialization)
            {
                return UnityEngine.JsonUtility.FromJson<T>(json);
            }
            else
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
            }
        }

        public static string Serialize(object data, bool useUnitySerialization)
        {
            if (useUnitySerialization)
            {
                return UnityEngine.JsonUtility.ToJson(data);
            }
            else
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(data);
            }
        }

        public static string ReadJson(byte[] fileBytes, bool isBase64, string debugName)
        {
            if (fileBytes == null)
            {
                // A null byte array yields an empty string, which Load turns into default(T).
                return "";
            }

            using (var memoryStream = new MemoryStream(fileBytes))
            using (var reader = new StreamReader(memoryStream, Encoding.UTF8))
            {
                string fileContent = reader.ReadToEnd();
                return DecodeContent(fileContent, isBase64, debugName);
            }
        }

        public static T Load<T>(byte[] fileBytes, bool isBase64, bool useUnitySerialization, string debugName, bool enableLog = false)
        {
            string contentReaded = ReadJson(fileBytes, isBase64, debugName);

            // Covers null input bytes, an empty file, and a failed Base64 decode, all giving
            // default(T) instead of a parser call.
            if (string.IsNullOrEmpty(contentReaded))
            {
                return default(T);
            }

            return JsonFileHelper.Deserialize<T>(contentReaded, useUnitySerialization);
        }


        static string DecodeContent(string fileContent, bool isBase64, string debugName)
        {
            string decodedContent;
            if (isBase64)
            {
                try
                {
                    decodedContent = Encoding.UTF8.GetString(Convert.FromBase64String(fileContent));
                }
                catch (Exception)
                {
                    // Text that is not valid Base64 gives null rather than an exception.
                    decodedContent = null;
                }

            }
            else
            {
                return fileContent;
            }
            return decodedContent;
        }

        public static byte[] ToJsonFileBytes(object data, string debugName, bool isBase64, bool useUnitySerialization = false, bool enableLog = false)
        {
            string contentToWrite = EncodeContent(data, debugName, isBase64, useUnitySerialization, enableLog);
            using (var memoryStream = new MemoryStream())
            {
                // Encoding.UTF8 makes the writer emit a UTF-8 byte order mark first; the writer is
                // disposed before ToArray so its buffered text is flushed into the stream.
                using (var writer = new StreamWriter(memoryStream, Encoding.UTF8))
                {
                    writer.Write(contentToWrite);
                }
                return memoryStream.ToArray();
            }
        }

        static string EncodeContent(object data, string debugName, bool isBase64, bool useUnitySerialization, bool enableLog)
        {
            string content = Serialize(data, useUnitySerialization);

            if (isBase64)
            {
                byte[] bytesFromJson = Encoding.UTF8.GetBytes(content);
                // Base64 is applied to the UTF-8 bytes of the JSON, so "{}" becomes "e30=".
                content = Convert.ToBase64String(bytesFromJson);

            }
            return content;
        }


    }
}
