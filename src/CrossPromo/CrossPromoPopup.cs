/*
 * Shows one promo image at a time as a fading popup and cycles through the stored popups each time
 * it is closed or pressed. InitView scales the icon and close button, hides the view with zero
 * alpha, and loads the current entry; Show, optionally after a timer that UpdateView counts down,
 * activates it and starts the fade tween.
 */
using UnityEngine;
using System.Collections.Generic;
using Norvelix.Tween;
using Norvelix.Chrono;
using Norvelix;

namespace CrossPromo {
    public class CrossPromoPopup : MonoBehaviour, ICrossPromoView {
        public PopupIcon m_icon;
        public RectTransform m_closeButton;
        public float m_scaleSize;
        CrossPromoPersister m_persister;
        Timer m_timer;
        CanvasGroup m_canvasGroup;
        CTweenFade m_tweenShow;
        int m_indexPopup;

        List<ITween> m_tweens = new List<ITween> ();

        public CrossPromoPopup () { }

        public bool IsVisible () {
            return gameObject.activeSelf;
        }

        public void InitView (CrossPromoPersister persister) {
            m_canvasGroup = GetComponent<CanvasGroup> ();
            if (Mathf.Approximately (m_scaleSize, 0)) {
                m_scaleSize = 1;
            }
            m_persister = persister;

            m_timer = null;
            m_icon.InitCrossPromoIcon (this, m_scaleSize);
            SetCloseButtonScale ();
            Hide ();

            m_tweenShow = new CTweenFade (gameObject, 1f, .2f, 0f, Easing.Linear, TargetType.CanvasGroup);
            m_tweens.Add (m_tweenShow);
            m_indexPopup = 0;

            RefreshIcon ();
        }

        public void Show (int delay) {
            // Ignored while a delayed show is pending or the popup is already visible.
            if (m_timer != null || gameObject.activeSelf) {
                return;
            }
            if (delay == 0) {
                Show ();
            } else {
                m_timer = new Timer (delay);
            }
        }

        public void Hide () {
            m_timer = null;
            gameObject.SetActive (false);
            // Zero alpha makes each show fade in from fully transparent.
            m_canvasGroup.alpha = 0;
        }

        public void OnClose () {
            Hide ();
            AddIndex ();
            RefreshIcon ();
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
        }

        void Show () {
            gameObject.SetActive (true);
            m_tweenShow.Start ();
        }

        public void OnIconPress () {
            // Pressing the icon closes and advances too; the base icon press opens its link, if
            // any, before calling this.
            OnClose ();
        }

        public void RefreshIcon () {
            CrossPromoPersisterData storedData = m_persister.StoredData ();
            // With no stored popups the icon is left as it was.
            if (storedData.popups.Count == 0) {
                return;
            }
            // The index may exceed a shorter list after the stored data is replaced, so it wraps
            // back to 0.
            if (m_indexPopup >= storedData.popups.Count) {
                m_indexPopup = 0;
            }
            m_icon.Hide ();

            Texture2D texture = CrossPromoUtils.LoadTexture (CrossPromoUtils.GetFileName (storedData.popups[m_indexPopup].img));

            if (texture != null) {
                Sprite sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (.5f, .5f));
                m_icon.SetSpriteAndUrl (sprite, storedData.popups[m_indexPopup].url);
                m_icon.Show ();
            }
        }

        public void AddIndex () {
            m_indexPopup++;
            // Wraps round: with 3 popups, index 2 advances to 3 and resets to 0.
            if (m_indexPopup >= m_persister.StoredData ().popups.Count) {
                m_indexPopup = 0;
            }
        }

        void SetCloseButtonScale () {
            m_closeButton.SetScale (new Vector2 (m_scaleSize, m_scaleSize));

            float offset = 5 * m_scaleSize;
            // Places the button near the icon's top-left corner, inset by 5 scaled units; scale 1
            // and a 200 by 300 icon give (-95, 145). Needs the icon initialized first.
            m_closeButton.SetPos (new Vector2 (-m_icon.GetScaledWidth () * .5f + offset, m_icon.GetScaledHeight () * .5f - offset));
        }
    }
}
