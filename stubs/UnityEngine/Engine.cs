// Stand-in for Unity's engine: the host's services (paths, time, logging, JSON, web requests,
// scene loads), with only the members that this project calls.
using System;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Set by the host before the engine starts.
        /// </summary>
        public static string persistentDataPath { get; set; }

        /// <summary>
        /// Prints the URL that the device would open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Time
    {
        /// <summary>
        /// Set by the host before each Update.
        /// </summary>
        public static float deltaTime { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message, Object context) =>
            Console.WriteLine("Warning (" + context?.name + "): " + message);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Fills the public fields that the JSON names; malformed JSON throws ArgumentException.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(json, s_options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException(e.Message, e);
            }
        }

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), s_options);
    }

    /// <summary>
    /// Fetches an http:// or file:// URL as it is made; error is null on success, else the
    /// failure's message.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient s_client = new HttpClient();

        public WWW(string url)
        {
            try
            {
                var uri = new Uri(url);
                bytes = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : s_client.GetByteArrayAsync(uri).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string error { get; }

        public byte[] bytes { get; }

        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);
    }

    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(int sceneBuildIndex) =>
            sceneLoaded?.Invoke(new Scene { buildIndex = sceneBuildIndex }, LoadSceneMode.Single);
    }
}
