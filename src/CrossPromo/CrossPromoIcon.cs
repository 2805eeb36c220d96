/*
 * Base promo icon: holds an image and a target link, scales its RectTransform by the view's scale,
 * and on press opens the link and reports back to the owning view. InitCrossPromoIcon must run
 * before any size or position query because it caches m_rect.
 */
using UnityEngine;
using UnityEngine.UI;
using Norvelix;

namespace CrossPromo {
    public class CrossPromoIcon : MonoBehaviour {

        public Image m_image;
        public RectTransform m_placeHolder;

        protected ICrossPromoView m_controller;
        protected RectTransform m_rect;
        string m_url;
        protected float m_scaleSize;

        public CrossPromoIcon () { }

        public virtual void InitCrossPromoIcon (ICrossPromoView controller, float scaleSize) {
            m_url = string.Empty;
            m_controller = controller;
            m_rect = GetComponent<RectTransform> ();
            InitScaleSize (scaleSize);
            m_scaleSize = scaleSize;
        }

        public void SetSpriteAndUrl (Sprite sprite, string url) {

            m_image.sprite = sprite;
            m_url = url;
        }

        public virtual void OnPress () {
            // An icon that was never given a link keeps the empty string from init, so pressing it
            // only notifies the controller.
            if (m_url != string.Empty) {
                Application.OpenURL (m_url);
            }
            m_controller.OnIconPress ();
        }

        public void Hide () {
            gameObject.SetActive (false);
        }

        public void Show () {
            gameObject.SetActive (true);
        }

        public float GetWidth () {
            return m_rect.Width ();
        }

        public float GetHeight () {
            return m_rect.Height ();
        }

        public float GetScaledWidth () {
            // Scaled size is the layout size times the init scale; e.g. width 120 at scale 1.5
            // gives 180.
            return m_rect.Width () * m_scaleSize;
        }

        public float GetScaledHeight () {
            return m_rect.Height () * m_scaleSize;
        }

        void InitScaleSize (float scale) {
            m_rect.SetScale (new Vector2 (scale, scale));
        }
    }
}
