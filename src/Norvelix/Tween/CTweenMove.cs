/*
 * Plays a list of MoveData in turn on a RectTransform's anchored position. Each move eases from
 * where the previous one ended to its absolute target. m_index is -1 while idle, which is what
 * IsPlaying reads. UpdateTween does nothing until Start is called.
 */
using UnityEngine;

namespace Norvelix.Tween
{
    /// <summary>
    /// Moves a RectTransform's anchored position through its moves in turn, each from where the
    /// last one ended.
    /// </summary>
    public class CTweenMove : ITween
    {
        readonly RectTransform m_rect;
        readonly MoveData[] m_moves;
        int m_index = -1;
        float m_time;
        Vector2 m_from;

        public CTweenMove(GameObject gameObject, MoveData[] moves, TargetType targetType)
        {
            m_rect = gameObject.GetComponent<RectTransform>();
            m_moves = moves;
        }

        public bool IsPlaying => m_index >= 0;

        public void Start()
        {
            m_index = 0;
            m_time = 0;
            // The first move starts from the current position; later moves start from the previous
            // target.
            m_from = m_rect.anchoredPosition;
        }

        public void UpdateTween(float dt)
        {
            if (!IsPlaying)
            {
                return;
            }
            MoveData move = m_moves[m_index];
            m_time += dt;
            m_rect.anchoredPosition = m_from + (move.m_target - m_from) * move.m_easing.Ease(m_time - move.m_delay, move.m_duration);
            // When a move ends, whatever time the frame ran past it is dropped. With 0.1 s frames,
            // moves of 0.1, 0.2, 0.2 and 0.1 s take exactly 1, 2, 2 and 1 frames.
            if (m_time >= move.m_delay + move.m_duration)
            {
                m_from = move.m_target;
                m_time = 0;
                // After the last move the index goes back to -1, which stops the tween.
                m_index = m_index + 1 < m_moves.Length ? m_index + 1 : -1;
            }
        }
    }
}
