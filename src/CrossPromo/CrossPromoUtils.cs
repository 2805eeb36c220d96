/*
 * Helpers for the image cache on disk and for Unix time in whole seconds.
 */
using UnityEngine;
using System.IO;

namespace CrossPromo {
    public static class CrossPromoUtils {

        public static Texture2D LoadTexture (string fileName) {
            byte[] textureData;
            // Returns null when the cached file does not exist.
            string path = Path.Combine (Application.persistentDataPath, CrossPromoManager.m_folderName + '/' + fileName);
            if (File.Exists (path)) {
                textureData = File.ReadAllBytes (path);
                Texture2D texture = new Texture2D (1, 1);
                texture.LoadImage (textureData);
                return texture;
            }

            return null;
        }

        public static string GetFileName (string filePath) {
            filePath = Path.GetFileName (filePath);
            // Keeps the last path segment and removes every "?raw=1" from it, yielding the cache
            // file name.
            return filePath.Replace ("?raw=1", string.Empty);
        }

        public static int GetCurrentSecond () {
            // Seconds since the Unix epoch, truncated to int.
            return (int) (System.DateTime.UtcNow - new System.DateTime (1970, 1, 1, 0, 0, 0)).TotalSeconds;
        }
    }
}
