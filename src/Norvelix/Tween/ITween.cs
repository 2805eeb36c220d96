using UnityEngine;

namespace Norvelix.Tween
{
    public interface ITween
    {
        void UpdateTween(float dt);
    }

    public enum TweenType
    {
        To
    }

    public enum Easing
    {
        Linear,
        OutQuad
    }

    public enum TargetType
    {
        RectTransform,
        CanvasGroup
    }

    public static class EasingExt
    {
        /// <summary>
        /// The eased share, 0 to 1, of a step that has run for elapsed of its duration seconds.
        /// </summary>
        public static float Ease(this Easing easing, float elapsed, float duration)
        {
            float t = elapsed >= duration ? 1 : System.Math.Max(0, elapsed / duration);
            return easing == Easing.OutQuad ? t * (2 - t) : t;
        }
    }

    /// <summary>
    /// One move of a CTweenMove: to the target anchored position, after the delay.
    /// </summary>
    public class MoveData
    {
        public Vector2 m_target;
        public float m_duration;
        public TweenType m_type;
        public Easing m_easing;
        public float m_delay;

        public MoveData(Vector2 target, float duration, TweenType type, Easing easing, float delay)
        {
            m_target = target;
            m_duration = duration;
            m_type = type;
            m_easing = easing;
            m_delay = delay;
        }
    }
}
