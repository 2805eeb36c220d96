/*
 * Fades a CanvasGroup's alpha from the value it has when Start is called to a fixed target. It
 * first waits out the delay, counted in UpdateTween time, then eases over the duration. The
 * CanvasGroup is looked up once, in the constructor.
 */
using UnityEngine;

namespace Norvelix.Tween
{
    /// <summary>
    /// Fades a CanvasGroup's alpha from where it stands to the target alpha.
    /// </summary>
    public class CTweenFade : ITween
    {
        readonly CanvasGroup m_canvasGroup;
        readonly float m_alpha, m_duration, m_delay;
        readonly Easing m_easing;
        bool m_isPlaying;
        float m_time, m_from;

        public CTweenFade(GameObject gameObject, float alpha, float duration, float delay, Easing easing, TargetType targetType)
        {
            m_canvasGroup = gameObject.GetComponent<CanvasGroup>();
            m_alpha = alpha;
            m_duration = duration;
            m_delay = delay;
            m_easing = easing;
        }

        public void Start()
        {
            m_isPlaying = true;
            m_time = 0;
            // The starting alpha is read here rather than in the constructor, so a replayed fade
            // starts from wherever alpha stands now.
            m_from = m_canvasGroup.alpha;
        }

        public void UpdateTween(float dt)
        {
            if (!m_isPlaying)
            {
                return;
            }
            m_time += dt;
            // Fading 1 to 0 with a duration of 0.5 and a delay of 0.2 gives, after 0.4 s, an
            // elapsed time of 0.2, a linear share of 0.4 and an alpha of 0.6. While the delay is
            // still running, Ease returns 0, so alpha holds its starting value.
            m_canvasGroup.alpha = m_from + (m_alpha - m_from) * m_easing.Ease(m_time - m_delay, m_duration);
            // Ease gives 1 once the elapsed time reaches the duration, so the last frame has
            // already set alpha exactly to the target.
            m_isPlaying = m_time < m_delay + m_duration;
        }
    }
}
