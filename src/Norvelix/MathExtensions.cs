/*
 * Returns a new System.Random on every call.
 */
namespace Norvelix
{
    public static class MathExtensions
    {
        public static System.Random GetRandom()
        {
            return new System.Random();
        }
    }
}
