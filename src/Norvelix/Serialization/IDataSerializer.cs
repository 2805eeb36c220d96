using System;
using System.IO;
using UnityEngine;

namespace Norvelix.Serialization
{
    public interface IDataSerializer
    {
        /// <summary>
        /// The data stored at path, or null when no file loads.
        /// </summary>
        T Load<T>(string path) where T : class;

        void Save<T>(T data, string path);
    }

    /// <summary>
    /// Stores data as JSON through JsonUtility.
    /// </summary>
    public class JsonDataSerializer : IDataSerializer
    {
        public T Load<T>(string path) where T : class
        {
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                return JsonUtility.FromJson<T>(File.ReadAllText(path));
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        public void Save<T>(T data, string path)
        {
            File.WriteAllText(path, JsonUtility.ToJson(data));
        }
    }
}
