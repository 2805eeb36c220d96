using System;
using System.IO;
using System.Linq;
using CrossPromo.Example;
using StbImageWriteSharp;
using UnityEngine;
using Xunit;

// The stand-in's statics (data path, scene loads, console) are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CrossPromo.Tests
{
    /// <summary>
    /// The example's scene on a temporary data folder, with a promo list and JPEG images made here
    /// and fetched as file:// URLs. The images are 20, 30, 40... wide, in the order they are made.
    /// </summary>
    sealed class Game : IDisposable
    {
        public readonly string Folder = Directory.CreateTempSubdirectory().FullName;
        public CrossPromoManager Manager;
        int m_images;

        public string Data => Path.Combine(Folder, "data");

        public string StoredList => File.ReadAllText(Path.Combine(Data, "crosspromo.txt"));

        /// <summary>
        /// Writes list.json and its images; each store URL is "store/" and the image's name.
        /// </summary>
        public string List(string[] banners, string[] popups)
        {
            var path = Path.Combine(Folder, "list.json");
            File.WriteAllText(path, $"{{\"banners\":[{Entries(banners)}],\"popups\":[{Entries(popups)}]}}");
            return new Uri(path).AbsoluteUri;
        }

        /// <summary>
        /// Starts the engine as Unity would; a second start stops the first and keeps the data.
        /// </summary>
        public void Start(string url)
        {
            Manager?.gameObject.SendMessage("OnDestroy");
            Application.persistentDataPath = Data;
            Directory.CreateDirectory(Data);
            Manager = Program.BuildScene(url, CrossPromoBanner.Position.bottom);
            Program.StartEngine(Manager.gameObject);
        }

        public void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                Program.Command(Manager, command);
            }
        }

        public void Dispose()
        {
            Manager?.gameObject.SendMessage("OnDestroy");
            Directory.Delete(Folder, true);
        }

        string Entries(string[] images) => string.Join(",", images.Select(image => $"{{\"img\":\"{Image(image)}?raw=1\",\"url\":\"store/{image}\"}}"));

        string Image(string name)
        {
            int size = 20 + 10 * m_images++;
            var path = Path.Combine(Folder, name);
            using (var file = File.Create(path))
            {
                new ImageWriter().WriteJpg(new byte[size * size * 3], size, size, ColorComponents.RedGreenBlue, file, 90);
            }
            return new Uri(path).AbsoluteUri;
        }
    }
}
