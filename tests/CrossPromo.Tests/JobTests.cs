using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Norvelix;
using UnityEngine;
using Xunit;

namespace CrossPromo.Tests
{
    public class JobTests
    {
        [Fact]
        public void StartMakesTheDataFilesAndKeepsTheBannerHiddenWithNothingStored()
        {
            using var game = new Game();
            // With an empty URL no list is fetched, but the stored list file and the image folder
            // are still created.
            game.Start(string.Empty);
            game.Run("wait 3");

            Assert.Equal("{\"banners\":[],\"popups\":[]}", game.StoredList);
            Assert.True(Directory.Exists(Path.Combine(game.Data, "crosspromo")));
            Assert.False(game.Manager.m_banner.IsVisible());
        }

        /// <summary>
        /// The first list fetches fully, so its URLs are stored in list order.
        /// </summary>
        [Fact]
        public void FetchCachesImagesAsPngAndStoresTheListOnlyWhenEveryImageArrives()
        {
            using var game = new Game();
            game.Start(game.List(new[] { "b0.jpg", "b1.jpg" }, new[] { "p0.jpg" }));

            var stored = JsonUtility.FromJson<CrossPromoPersisterData>(game.StoredList);
            Assert.Equal(new[] { "store/b0.jpg", "store/b1.jpg" }, stored.banners.Select(icon => icon.url));
            Assert.Equal("store/p0.jpg", stored.popups[0].url);
            var cached = File.ReadAllBytes(Path.Combine(game.Data, "crosspromo", "p0.jpg"));
            // The cached file keeps its .jpg name, but its content starts with the PNG signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, cached.Take(4));

            var before = game.StoredList;
            // A zero interval lets the next scene change fetch the list again straight away.
            game.Manager.m_loadJsonInterval = 0;
            game.List(new[] { "b0.jpg", "gone.jpg" }, new[] { "p0.jpg" });
            // Deleting gone.jpg makes one image fail to arrive, so the stored list must stay
            // byte-for-byte as it was.
            File.Delete(Path.Combine(game.Folder, "gone.jpg"));
            game.Run("scene 1");
            Assert.Equal(before, game.StoredList);

            // SetDownloadedData rejects truncated JSON by returning false.
            Assert.False(game.Manager.GetComponent<CrossPromoPersister>().SetDownloadedData("{\"banners\":["));
        }

        [Fact]
        public void BannerShowsTheCachedListAfterItsDelayDockedWithEvenlySpreadIcons()
        {
            using var game = new Game();
            game.Start(game.List(new[] { "b0.jpg", "b1.jpg", "b2.jpg" }, new string[0]));
            // Started again on the same data, with no list to fetch.
            game.Start(string.Empty);
            var banner = game.Manager.m_banner;

            // The banner is still hidden at 1.5 s and visible by 3 s, so its show delay lies
            // between the two.
            game.Run("wait 1.5");
            Assert.False(banner.IsVisible());
            game.Run("wait 1.5");
            Assert.True(banner.IsVisible());
            // An anchored position of zero means the banner has finished docking.
            Assert.Equal(Vector2.zero, ((RectTransform)banner.transform).anchoredPosition);
            // Three icons sit 175 apart and centred on zero: -175, 0, 175.
            Assert.Equal(new[] { new Vector2(-175, 10), new Vector2(0, 10), new Vector2(175, 10) },
                banner.m_icons.Select(icon => ((RectTransform)icon.transform).anchoredPosition));

            // Moving to scene 2 hides the banner again.
            game.Run("scene 2");
            Assert.False(banner.IsVisible());
        }

        [Fact]
        public void PopupShowsOnItsSceneRotatesOnCloseAndObeysTheAdsFlag()
        {
            using var game = new Game();
            // The banners are made first, so b0 is 20 wide, p0 is 30 and p1 is 40.
            game.Start(game.List(new[] { "b0.jpg" }, new[] { "p0.jpg", "p1.jpg" }));
            var popup = game.Manager.m_popup;
            float ImageWidth() => popup.m_icon.m_image.sprite.rect.width;

            game.Run("scene 1", "wait 1");
            Assert.False(popup.IsVisible());
            game.Run("wait 1.5");
            Assert.True(popup.IsVisible());
            // An alpha of 1 shows that the fade-in has finished, not just begun.
            Assert.Equal(1, popup.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(30, ImageWidth());

            game.Run("close");
            Assert.False(popup.IsVisible());
            // Closing hides the popup and moves it on to p1 (40). A second close wraps back to p0
            // (30).
            Assert.Equal(40, ImageWidth());
            game.Run("close");
            Assert.Equal(30, ImageWidth());

            // With ads off, the popup's own scene does not bring it up even after 3 s.
            game.Run("ads off", "scene 1", "wait 3");
            Assert.False(popup.IsVisible());
            // On scene 2 a plain "popup 0" stays hidden, while adding "any" shows it there.
            game.Run("ads on", "scene 2", "popup 0");
            Assert.False(popup.IsVisible());
            game.Run("popup 0 any");
            Assert.True(popup.IsVisible());
        }

        [Fact]
        public void TapOpensTheIconsStoreUrl()
        {
            using var game = new Game();
            game.Start(game.List(new[] { "b0.jpg", "b1.jpg" }, new string[0]));
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            // Index 1 taps the second banner icon, b1.
            game.Run("tap banner 1");
            Console.SetOut(console);

            Assert.Contains("OpenURL store/b1.jpg", output.ToString());
        }

        [Fact]
        public void IterateChildrenSkipsARefusedSubtreeAndGoesOnToItsSiblings()
        {
            var root = new GameObject("root");
            GameObject Child(GameObject parent, string name)
            {
                var child = new GameObject(name);
                child.transform.SetParent(parent.transform);
                return child;
            }
            Child(Child(root, "a"), "a1");
            Child(Child(root, "b"), "b1");
            var visited = new List<string>();

            // Returning false for "a" skips a1 but still visits "a" itself. The walk then goes on
            // to "b" and down to "b1".
            GameObjectExt.IterateChildren(root, child =>
            {
                visited.Add(child.name);
                return child.name != "a";
            });

            Assert.Equal(new[] { "a", "b", "b1" }, visited);
        }
    }
}
