/*
 * Banner icon that plays a random shake tween after a random delay, and keeps re-arming itself
 * while its owning view reports visible. InitCrossPromoIcon must run first to build the tween
 * chain and random source; UpdateIcon then advances the tween and the pending delay timer each
 * frame.
 */
using UnityEngine;
using Norvelix.Tween;
using Norvelix.Chrono;
using Norvelix;
using System;

namespace CrossPromo {
    public class BannerIcon : CrossPromoIcon {

        Timer m_timer;
        CTweenChainer m_moveTween;

        System.Random m_rand;

        public BannerIcon () { }

        public override void InitCrossPromoIcon (ICrossPromoView controller, float scaleSize) {
            base.InitCrossPromoIcon (controller, scaleSize);

            m_moveTween = new CTweenChainer ();
            m_moveTween.Add (m_placeHolder.gameObject, true);
            m_rand = MathExtensions.GetRandom ();
        }

        public void UpdateIcon (float dt) {
            m_moveTween.Update (dt);

            if (m_timer != null) {
                if (!m_timer.UpdateTimer (dt)) {
                    StartAnimation ();
                    m_timer = null;
                }
            }
        }

        public float GetX () {
            return m_rect.X ();
        }

        public float GetY () {
            return m_rect.Y ();
        }

        public void SetPosition (Vector2 pos) {
            m_rect.SetPos (pos);
        }

        public void StartDelayAnimation () {
            if (m_timer != null) {
                return;
            }

            // Next(1, 7) yields 1 to 6 inclusive; a pending timer makes this call a no-op, so
            // repeated starts never stack.
            int delay = m_rand.Next (1, 7);
            m_timer = new Timer (delay);
        }

        void StartAnimation () {
            // Even odds between the two shake tweens, since Next(1, 3) returns 1 or 2.
            string tweenName = m_rand.Next (1, 3) == 1 ? "tw_shake1" : "tw_shake2";
            m_moveTween.PlayExistingTween (new[] { tweenName }, () => {
                if (m_controller.IsVisible ()) {
                    StartDelayAnimation ();
                }
            });
        }
    }
}
