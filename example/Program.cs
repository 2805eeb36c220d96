// Does Unity's part and no more: builds the scene as the prefab would (engine scenes are not
// written, so BuildScene stands in for them), then plays Unity's calls and reads commands.
using System;
using System.Collections.Generic;
using System.IO;
using Norvelix.Audio;
using Norvelix.Core;
using Norvelix.Serialization;
using Norvelix.Tween;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CrossPromo.Example
{
    public static class Program
    {
        /// <summary>
        /// Printed whenever a line matches none of Command's branches or fails to parse.
        /// </summary>
        const string Commands = "commands: wait S | scene N | tap banner I | tap popup | close | ads on | ads off | popup D [any]";

        /// <summary>
        /// Arguments: the promo list's URL (may be empty), the data folder, the banner's edge.
        /// </summary>
        public static void Main(string[] args)
        {
            // A relative folder argument is resolved against the working directory. The path is
            // set before the scene is built and the engine started, so it is in place when the
            // systems come up.
            Application.persistentDataPath = Path.GetFullPath(args.Length > 1 ? args[1] : "crosspromo-data");
            Directory.CreateDirectory(Application.persistentDataPath);
            // The name must match a CrossPromoBanner.Position member exactly, since Enum.Parse is
            // case-sensitive here.
            var edge = args.Length > 2 ? Enum.Parse<CrossPromoBanner.Position>(args[2]) : CrossPromoBanner.Position.bottom;
            var manager = BuildScene(args.Length > 0 ? args[0] : string.Empty, edge);
            // The engine starts before the first PrintState, so the first state printed already
            // reflects Awake, the load of scene 0 and Start.
            StartEngine(manager.gameObject);
            PrintState(manager);
            string line;
            // The loop ends when standard input closes and ReadLine returns null.
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    // Only parse errors and out-of-range indexes become the usage text. For
                    // example, "tap banner 5" fails on the three-icon list and "wait x" fails in
                    // float.Parse.
                    Command(manager, line);
                }
                catch (Exception e) when (e is FormatException || e is ArgumentOutOfRangeException)
                {
                    Console.WriteLine(Commands);
                }
                PrintState(manager);
            }
        }

        /// <summary>
        /// The canvas with the banner and the popup, and the engine with its systems.
        /// </summary>
        public static CrossPromoManager BuildScene(string jsonUrl, CrossPromoBanner.Position edge)
        {
            // The canvas has no parent, so its rect is its sizeDelta alone: 600 by 1000.
            var canvas = (RectTransform)new GameObject("Canvas").transform;
            canvas.sizeDelta = new Vector2(600, 1000);

            var banner = Child(canvas, "Banner").gameObject.AddComponent<CrossPromoBanner>();
            var bannerRect = banner.GetComponent<RectTransform>();
            // Stretched anchors with a zero sizeDelta make the banner's rect the canvas's full 600
            // by 1000.
            bannerRect.anchorMin = Vector2.zero;
            bannerRect.anchorMax = Vector2.one;
            bannerRect.sizeDelta = Vector2.zero;
            banner.m_position = edge;
            banner.m_scaleSize = 1;
            banner.m_offset = 10;
            banner.m_icons = new List<BannerIcon>();
            for (int i = 0; i < 3; i++)
            {
                // A new RectTransform is 100 by 100.
                var icon = Child(bannerRect, "BannerIcon" + i).gameObject.AddComponent<BannerIcon>();
                icon.m_image = icon.gameObject.AddComponent<Image>();
                icon.m_placeHolder = Child(icon.transform, "PlaceHolder");
                AddShake(icon.m_placeHolder, "tw_shake1", new Vector2(6, 0));
                AddShake(icon.m_placeHolder, "tw_shake2", new Vector2(0, 6));
                banner.m_icons.Add(icon);
            }

            // The CanvasGroup is added here because PrintState reads its alpha, and a fade on this
            // object looks it up with GetComponent.
            var popupRect = Child(canvas, "Popup");
            popupRect.gameObject.AddComponent<CanvasGroup>();
            var popup = popupRect.gameObject.AddComponent<CrossPromoPopup>();
            popup.m_icon = Child(popupRect, "PopupIcon").gameObject.AddComponent<PopupIcon>();
            popup.m_icon.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 300);
            popup.m_icon.m_image = popup.m_icon.gameObject.AddComponent<Image>();
            popup.m_closeButton = Child(popupRect, "CloseButton");

            // CavEngine's Awake finds the ISystem components in the order they are added here.
            // That order is the order in which they are initialised, started, updated and told of
            // scene loads.
            var engine = new GameObject("Engine");
            engine.AddComponent<CavEngine>();
            engine.AddComponent<GamePersisters>();
            engine.AddComponent<CrossPromoPersister>();
            engine.AddComponent<AudioSystem>();
            engine.AddComponent<SfxManager>();
            var manager = engine.AddComponent<CrossPromoManager>();
            manager.m_jsonUrlAndroid = jsonUrl;
            manager.m_loadJsonInterval = 10;
            manager.m_indexSceneBanner = new List<int> { 0, 1 };
            manager.m_indexScenePopup = new List<int> { 1 };
            manager.m_banner = banner;
            manager.m_popup = popup;
            return manager;
        }

        /// <summary>
        /// Unity's calls at the start, in Unity's order.
        /// </summary>
        public static void StartEngine(GameObject engine)
        {
            // Awake subscribes CavEngine to sceneLoaded, so it must come before LoadScene(0). That
            // way the systems hear of scene 0 before Start runs.
            engine.SendMessage("Awake");
            SceneManager.LoadScene(0);
            engine.SendMessage("Start");
        }

        public static void Command(CrossPromoManager manager, string line)
        {
            // Splitting drops runs of spaces, and rejoining the words gives the normalised text
            // compared below, so "tap   popup" still matches.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var command = string.Join(" ", words);
            if (words.Length == 2 && words[0] == "wait")
            {
                // Seconds become frames of 0.1 s: "wait 1.5" rounds to 15 frames. Values under
                // 0.05, or negative ones, run no frames.
                for (int frame = (int)Math.Round(float.Parse(words[1]) * 10); frame > 0; frame--)
                {
                    Time.deltaTime = .1f;
                    // This calls Update on every component of the engine object that has one,
                    // CavEngine among them.
                    manager.gameObject.SendMessage("Update");
                }
            }
            else if (words.Length == 2 && words[0] == "scene")
            {
                SceneManager.LoadScene(int.Parse(words[1]));
            }
            else if (words.Length == 3 && command.StartsWith("tap banner "))
            {
                manager.m_banner.m_icons[int.Parse(words[2])].OnPress();
            }
            else if (command == "tap popup")
            {
                manager.m_popup.m_icon.OnPress();
            }
            else if (command == "close")
            {
                manager.m_popup.OnClose();
            }
            else if (command == "ads on" || command == "ads off")
            {
                manager.SetAdsStatus(command == "ads on");
            }
            else if (words.Length is 2 or 3 && words[0] == "popup" && (words.Length == 2 || words[2] == "any"))
            {
                manager.ShowPopup(int.Parse(words[1]), words.Length == 3);
            }
            else
            {
                Console.WriteLine(Commands);
            }
        }

        static void PrintState(CrossPromoManager manager)
        {
            var banner = manager.m_banner;
            Console.WriteLine($"banner {Shown(banner.gameObject)} at {((RectTransform)banner.transform).anchoredPosition}");
            for (int i = 0; i < banner.m_icons.Count; i++)
            {
                var icon = banner.m_icons[i];
                Console.WriteLine($"  icon {i} {Shown(icon.gameObject)} at {((RectTransform)icon.transform).anchoredPosition}, shake {icon.m_placeHolder.anchoredPosition}, image {ImageSize(icon.m_image)}");
            }
            var popup = manager.m_popup;
            Console.WriteLine($"popup {Shown(popup.gameObject)}, alpha {popup.GetComponent<CanvasGroup>().alpha:F2}, image {ImageSize(popup.m_icon.m_image)}");
        }

        static string Shown(GameObject gameObject) => gameObject.activeSelf ? "shown" : "hidden";

        /// <summary>
        /// Gives "none" when no sprite is set; otherwise the sprite rect's width by height.
        /// </summary>
        static string ImageSize(Image image) => image.sprite == null ? "none" : $"{image.sprite.rect.width}x{image.sprite.rect.height}";

        /// <summary>
        /// Every GameObject's transform is a RectTransform, so the cast holds. The new child starts
        /// 100 by 100, centred on its parent.
        /// </summary>
        static RectTransform Child(Transform parent, string name)
        {
            var child = new GameObject(name).transform;
            child.SetParent(parent);
            return (RectTransform)child;
        }

        /// <summary>
        /// A few small moves of the placeholder either way along step, and back to rest.
        /// </summary>
        static void AddShake(RectTransform placeHolder, string name, Vector2 step)
        {
            // The targets are absolute: for a step of (6, 0), x goes 0 to 6 to -6 to 6 and back to
            // 0 over 0.6 s. Each move starts where the previous one ended.
            var shake = placeHolder.gameObject.AddComponent<CTweenData>();
            shake.m_name = name;
            shake.m_moves = new[]
            {
                new MoveData(step, .1f, TweenType.To, Easing.Linear, 0),
                new MoveData(step * -1, .2f, TweenType.To, Easing.Linear, 0),
                new MoveData(step, .2f, TweenType.To, Easing.Linear, 0),
                new MoveData(Vector2.zero, .1f, TweenType.To, Easing.OutQuad, 0)
            };
        }
    }
}
