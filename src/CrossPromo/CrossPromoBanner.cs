/*
 * Slides a strip of promo icons in from one screen edge and spaces them evenly along it. InitView
 * takes the editor-placed position as the shown spot, re-anchors the strip to the chosen edge with
 * a fixed thickness, and parks it one thickness off-screen; Show then starts a move tween back.
 * UpdateView counts down a delayed show and drives the tweens and each icon's shake loop.
 * RefreshIcons fills icons from stored data and cached images, then recomputes positions.
 */
using UnityEngine;
using System.Collections.Generic;
using Norvelix.Tween;
using Norvelix.Chrono;
using Norvelix;
using UnityEngine.UI;

namespace CrossPromo {
    public class CrossPromoBanner : MonoBehaviour, ICrossPromoView {

        public enum Position {
            top,
            bottom,
            left,
            right
        }

        /// <summary>
        /// Strip thickness, used both as its height or width and as the slide distance between
        /// shown and hidden positions.
        /// </summary>
        const float m_viewThick = 100f;

        public Position m_position;
        public List<BannerIcon> m_icons;
        public float m_scaleSize;
        public float m_offset;
        private RectTransform m_rectTransform;
        CrossPromoPersister m_persister;
        Timer m_timer;

        List<ITween> m_tweens = new List<ITween> ();
        Vector2 m_showPos, m_hidePos;
        CTweenMove m_tweenShow;

        public CrossPromoBanner () { }

        public bool IsVisible () {
            return gameObject.activeSelf;
        }

        public void InitView (CrossPromoPersister persister) {
            m_rectTransform = GetComponent<RectTransform> ();
            m_persister = persister;
            // A zero scale from the inspector falls back to 1 so icon sizes and offsets are not
            // collapsed to nothing.
            if (Mathf.Approximately (m_scaleSize, 0)) {
                m_scaleSize = 1;
            }

            InitPosition ();
            InitIcons ();

            m_timer = null;
            Hide ();

            // Moves the strip to the m_showPos captured in InitPosition with an ease-out curve; it
            // is registered in m_tweens so UpdateView advances it.
            m_tweenShow = new CTweenMove (gameObject, new [] {
                new MoveData (m_showPos, .3f, TweenType.To, Easing.OutQuad, 0f)
            }, TargetType.RectTransform);
            m_tweens.Add (m_tweenShow);

            RefreshIcons ();
        }

        public void Show (int delay) {
            // A pending delayed show wins until it fires or Hide clears it; unlike the popup, a
            // visible banner is not checked.
            if (m_timer != null) {
                return;
            }

            if (delay == 0) {
                Show ();
            } else {
                m_timer = new Timer (delay);
            }
        }

        public void Hide () {
            // Clearing the timer cancels any pending delayed show, and snapping to m_hidePos makes
            // the next slide-in start off-screen.
            m_timer = null;
            gameObject.SetActive (false);
            m_rectTransform.SetPos (m_hidePos);
        }

        public void UpdateView (float dt) {

            if (m_timer != null) {
                if (!m_timer.UpdateTimer (dt)) {
                    Show ();
                    m_timer = null;
                }
            }
            for (int i = 0; i < m_tweens.Count; i++) {
                m_tweens[i].UpdateTween (dt);
            }
            for (int i = 0; i < m_icons.Count; i++) {
                m_icons[i].UpdateIcon (dt);
            }
        }

        void Show () {
            gameObject.SetActive (true);
            m_tweenShow.Start ();
            for (int i = 0; i < m_icons.Count; i++) {
                m_icons[i].StartDelayAnimation ();
            }
        }

        public void OnIconPress () {
        }

        public void InitPosition () {
            // Captures the layout position before anchors and pivot change; this becomes the
            // slide-in target.
            m_showPos = m_rectTransform.Pos ();
            switch (m_position) {
                case Position.top:
                    m_rectTransform.anchorMin = new Vector2 (0, 1);
                    m_rectTransform.anchorMax = new Vector2 (1, 1);
                    m_rectTransform.pivot = new Vector2 (.5f, 1);
                    m_rectTransform.SetHeight (m_viewThick);
                    // Top strip hides by moving up one thickness, e.g. shown y 0 gives hidden y
                    // 100.
                    m_hidePos = new Vector2 (m_showPos.x, m_showPos.y + m_viewThick);
                    break;

                case Position.right:
                    m_rectTransform.anchorMin = new Vector2 (1, 0);
                    m_rectTransform.anchorMax = new Vector2 (1, 1);
                    m_rectTransform.offsetMin = new Vector2 (m_rectTransform.offsetMin.x, 0);
                    m_rectTransform.offsetMax = new Vector2 (m_rectTransform.offsetMin.x, 0);
                    m_rectTransform.pivot = new Vector2 (1, .5f);
                    m_rectTransform.SetWidth (m_viewThick);
                    m_hidePos = new Vector2 (m_showPos.x + m_viewThick, m_showPos.y);
                    break;

                case Position.bottom:
                    m_rectTransform.anchorMin = new Vector2 (0, 0);
                    m_rectTransform.anchorMax = new Vector2 (1, 0);
                    m_rectTransform.pivot = new Vector2 (.5f, 0);
                    m_rectTransform.SetHeight (m_viewThick);
                    m_hidePos = new Vector2 (m_showPos.x, m_showPos.y - m_viewThick);
                    break;

                case Position.left:
                    m_rectTransform.anchorMin = new Vector2 (0, 0);
                    m_rectTransform.anchorMax = new Vector2 (0, 1);
                    m_rectTransform.offsetMin = new Vector2 (m_rectTransform.offsetMin.x, 0);
                    m_rectTransform.offsetMax = new Vector2 (m_rectTransform.offsetMin.x, 0);
                    m_rectTransform.pivot = new Vector2 (0, .5f);
                    m_rectTransform.SetWidth (m_viewThick);
                    m_hidePos = new Vector2 (m_showPos.x - m_viewThick, m_showPos.y);
                    break;
            }

            m_rectTransform.SetPos (m_hidePos);
        }

        public float GetWidth () {
            return m_rectTransform.Width ();
        }

        public float GetHeight () {
            return m_rectTransform.Height ();
        }

        public void RefreshIcons () {

            // Stored data, not the downloaded copy, drives the icons, so new content appears once
            // the persister saves it.
            CrossPromoPersisterData storedData = m_persister.StoredData ();

            // All icons start hidden so slots without a matching entry or a cached image stay
            // empty.
            for (int i = 0; i < m_icons.Count; i++) {
                m_icons[i].Hide ();
            }

            for (int i = 0; i < storedData.banners.Count; i++) {
                // Entries beyond the number of icon slots are dropped; e.g. 5 stored banners with
                // 3 icons fills only the first 3.
                if (i == m_icons.Count) {
                    break;
                }
                // The image is read from the local cache by its file name; a missing file gives
                // null and that slot stays hidden.
                Texture2D texture = CrossPromoUtils.LoadTexture(CrossPromoUtils.GetFileName(storedData.banners[i].img));

                if (texture != null) {
                    Sprite sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (.5f, .5f));

                    m_icons[i].SetSpriteAndUrl (sprite, storedData.banners[i].url);
                    m_icons[i].Show ();
                }
            }

            RepositionIcons (m_position);
        }

        void InitIcons () {
            for (int i = 0; i < m_icons.Count; i++) {
                m_icons[i].InitCrossPromoIcon (this, m_scaleSize);
            }
        }

        void RepositionIcons (Position position) {
            // Top and bottom strips run horizontally, so icons are spaced along x; left and right
            // strips space them along y.
            bool isVertical = m_position == Position.top || m_position == Position.bottom;

            float total, iconSize;
            // Slots laid out are the smaller of stored banner count and icon count, matching what
            // RefreshIcons filled.
            float iconTotal = m_persister.StoredData ().banners.Count > m_icons.Count ? m_icons.Count : m_persister.StoredData ().banners.Count;

            float viewSize, halfViewSize;
            float sidePosition = 0;
            // The inspector offset is scaled like the icons and moves them away from the screen
            // edge the strip is anchored to.
            float offset = m_offset * m_scaleSize;
            // The fixed 50 is half the strip thickness of 100, so sidePosition sits within the
            // strip.
            float halfViewThick = 50f;

            if (isVertical) {
                viewSize = GetWidth ();
                iconSize = m_icons[0].GetScaledWidth ();
                float halfIconThick = m_icons[0].GetScaledHeight () * .5f;
                if (m_position == Position.top) {
                    // Top example: icon scaled height 80 and offset 0 gives 50 - 40 - 0 = 10
                    // across the strip.
                    sidePosition = halfViewThick - halfIconThick - offset;
                } else if (m_position == Position.bottom) {
                    sidePosition = -halfViewThick + halfIconThick + offset;
                }
            } else {
                viewSize = GetHeight ();
                iconSize = m_icons[0].GetScaledHeight ();
                float halfIconThick = m_icons[0].GetScaledWidth () * .5f;
                if (m_position == Position.left) {
                    sidePosition = -halfViewThick + halfIconThick + offset;
                } else if (m_position == Position.right) {
                    sidePosition = halfViewThick - halfIconThick - offset;
                }
            }

            total = (iconTotal * iconSize);
            halfViewSize = viewSize * .5f;

            // Gaps are equal before, between and after the icons. Example: width 800, three
            // 100-wide icons give total 300 and gap (800 - 300) / 4 = 125.
            float gap = (viewSize - total) / (iconTotal + 1);
            // Centers are measured from the strip's middle: first center 125 + 50 - 400 = -225,
            // then each step adds 100 + 125, giving 0 and 225.
            float iconPosition = gap + (iconSize * .5f) - halfViewSize;

            for (int i = 0; i < iconTotal; i++) {
                if (isVertical) {
                    m_icons[i].SetPosition (new Vector2 (iconPosition, sidePosition));
                } else {
                    m_icons[i].SetPosition (new Vector2 (sidePosition, iconPosition));
                }

                iconPosition = iconPosition + iconSize + gap;
            }
        }

    }
}
