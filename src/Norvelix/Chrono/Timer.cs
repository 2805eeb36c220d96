namespace Norvelix.Chrono
{
    /// <summary>
    /// Counts down from a number of seconds.
    /// </summary>
    public class Timer
    {
        float m_timeLeft;

        public Timer(float seconds)
        {
            m_timeLeft = seconds;
        }

        /// <summary>
        /// Counts dt off; returns false once the time has run out.
        /// </summary>
        public bool UpdateTimer(float dt)
        {
            m_timeLeft -= dt;
            return m_timeLeft > 0;
        }
    }
}
