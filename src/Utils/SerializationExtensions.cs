/*
 * Saves a value as XmlSerializer text in PlayerPrefs under a key and reads it back into the same
 * type. Saving writes PlayerPrefs to disk at once. Loading an absent key gives default(T), such as
 * null for a class or 0 for an int, and stored text that does not parse makes Deserialize throw.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Torvotor.Utils
{
    public static class SerializationExtensions
    {
        public static void SaveToPlayerPrefs<T>(this T value, string key)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, value);
                PlayerPrefs.SetString(key, writer.ToString());
            }
            PlayerPrefs.Save();
        }

        public static T LoadFromPlayerPrefs<T>(string key)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return default(T);
            }
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(PlayerPrefs.GetString(key)))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
