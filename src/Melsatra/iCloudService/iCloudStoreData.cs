/*
 * Each Add writes by key, so a repeated key replaces the earlier value. The getters index the
 * dictionaries directly, so a missing key throws. HasAttKey and HasFileKey can be checked first.
 */
using System.Collections.Generic;
using System.IO;

namespace Melsatra.iCloudService
{
    /// <summary>
    /// One cloud backup: files (read when added) plus string and int attributes, each by key.
    /// </summary>
    public class iCloudStoreData
    {
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        /// <summary>
        /// Holds string and int values alike.
        /// </summary>
        public Dictionary<string, object> Attributes = new Dictionary<string, object>();

        public void AddFileValue(string key, string filePath)
        {
            // The whole file is read into memory now. A missing path throws and leaves Files
            // unchanged.
            Files[key] = File.ReadAllBytes(filePath);
        }

        public void AddStringValue(string key, string value)
        {
            Attributes[key] = value;
        }

        public void AddIntValue(string key, int value)
        {
            Attributes[key] = value;
        }

        public bool HasAttKey(string key)
        {
            return Attributes.ContainsKey(key);
        }

        public bool HasFileKey(string key)
        {
            return Files.ContainsKey(key);
        }

        public byte[] GetFileByKey(string key)
        {
            return Files[key];
        }

        public string GetStringByKey(string key)
        {
            // The cast throws InvalidCastException when the key was stored with AddIntValue;
            // GetIntByKey throws the same way for a string.
            return (string)Attributes[key];
        }

        public int GetIntByKey(string key)
        {
            return (int)Attributes[key];
        }
    }
}
