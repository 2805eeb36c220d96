/*
 * These tests check the library's pieces on their own, without the scene. They cover the timer, a
 * single move tween, the chainer that plays named tweens in sequence, and the persister's rules
 * for matching stored icons and for the reload interval.
 */
using System.Collections.Generic;
using Norvelix.Chrono;
using Norvelix.Tween;
using UnityEngine;
using Xunit;
using IconData = CrossPromo.CrossPromoPersisterData.IconData;

namespace CrossPromo.Tests
{
    public class RuleTests
    {
        [Fact]
        public void TimerRunsOutWhenItsTimeIsUsedUp()
        {
            var timer = new Timer(1);
            // UpdateTimer returns true while time is left. After 0.5 of 1 it is still running, and
            // the second 0.5 uses up the rest.
            Assert.True(timer.UpdateTimer(.5f));
            Assert.False(timer.UpdateTimer(.5f));
        }

        [Fact]
        public void MoveWaitsItsDelayThenEasesOutToItsTarget()
        {
            var moved = new GameObject("moved");
            var rect = (RectTransform)moved.transform;
            // The move lasts 1 s, starts after a 0.5 s delay, eases with OutQuad and goes to (100,
            // 0).
            var tween = new CTweenMove(moved, new[] { new MoveData(new Vector2(100, 0), 1, TweenType.To, Easing.OutQuad, .5f) }, TargetType.RectTransform);
            tween.Start();

            tween.UpdateTween(.5f);
            Assert.Equal(Vector2.zero, rect.anchoredPosition);
            tween.UpdateTween(.5f);
            // At 0.5 s into the move, OutQuad gives 1 - (1 - 0.5)² = 0.75, and 0.75 × 100 = 75.
            Assert.Equal(new Vector2(75, 0), rect.anchoredPosition);
            tween.UpdateTween(.5f);
            // At 1.5 s in total the move reaches its target exactly and stops playing.
            Assert.Equal(new Vector2(100, 0), rect.anchoredPosition);
            Assert.False(tween.IsPlaying);
        }

        [Fact]
        public void ChainerPlaysNamedTweensOfChildrenInOrderBeforeOnComplete()
        {
            var root = new GameObject("root");
            var child = new GameObject("child");
            child.transform.SetParent(root.transform);
            void AddTween(string name, Vector2 target)
            {
                var data = child.AddComponent<CTweenData>();
                data.m_name = name;
                data.m_moves = new[] { new MoveData(target, 1, TweenType.To, Easing.Linear, 0) };
            }
            AddTween("first", new Vector2(10, 0));
            AddTween("second", new Vector2(10, 10));
            var chainer = new CTweenChainer();
            // Add collects the child's CTweenData components, so their names can be played from
            // the root.
            chainer.Add(root, true);
            bool isComplete = false;

            chainer.PlayExistingTween(new[] { "first", "second" }, () => isComplete = true);
            chainer.Update(1);
            Assert.Equal(new Vector2(10, 0), ((RectTransform)child.transform).anchoredPosition);
            // After 1 s only "first" has finished, so onComplete has not run yet.
            Assert.False(isComplete);
            chainer.Update(1);
            // "second" starts from (10, 0), where "first" left off. onComplete fires only after
            // the last named tween ends.
            Assert.Equal(new Vector2(10, 10), ((RectTransform)child.transform).anchoredPosition);
            Assert.True(isComplete);
        }

        [Fact]
        public void StoredDataIsMatchedByPositionOrPastTheListBySearch()
        {
            var persister = new GameObject("persister").AddComponent<CrossPromoPersister>();
            IconData Icon(string img, string url) => new IconData { img = img, url = url };
            var stored = new List<IconData> { Icon("a", "store/a"), Icon("b", "store/b") };

            // Position 0 holds "a", so matching by position fails for "b" there. Position 1 holds
            // "b" and matches.
            Assert.False(persister.IsInStoredData(stored, Icon("b", "store/b"), 0));
            Assert.True(persister.IsInStoredData(stored, Icon("b", "store/b"), 1));
            // Index 2 is past the end of the two-item list, so the icon is found by search
            // instead.
            Assert.True(persister.IsInStoredData(stored, Icon("b", "store/b"), 2));
            // A URL that is not in the list does not match at index -1.
            Assert.False(persister.IsInStoredData(stored, Icon("b", "store/other"), -1));
        }

        [Fact]
        public void IntervalIsValidOnceItHasPassedOrAfterAFailedLoad()
        {
            var persister = new GameObject("persister").AddComponent<CrossPromoPersister>();

            // The first check passes. An immediate second check fails because 10 has not passed
            // yet.
            Assert.True(persister.IsIntervalValid(10));
            Assert.False(persister.IsIntervalValid(10));
            persister.OnLoadFailed();
            // A failed load makes the interval valid again at once.
            Assert.True(persister.IsIntervalValid(10));
        }
    }
}
