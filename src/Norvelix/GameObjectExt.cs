/*
 * Depth-first walk under a GameObject: the callback sees each direct child and its return decides
 * whether that child's own children are visited. The root itself is never passed to the callback.
 */
using UnityEngine;

namespace Norvelix
{
    /// <summary>
    /// Recursive child iteration.
    /// shouldRecursive determines if we recursive or not.
    /// </summary>
    public static class GameObjectExt
    {
        public delegate bool ShouldRecursive(GameObject go);

        public static void IterateChildren(GameObject gameObject, ShouldRecursive shouldRecursive)
        {
            DoIterate(gameObject, shouldRecursive);
        }

        static void DoIterate(GameObject gameObject, ShouldRecursive shouldRecursive)
        {
            foreach (Transform child in gameObject.transform)
            {
                // The callback runs before descending, so visits are in pre-order.
                var shouldKeepGoingDeeper = shouldRecursive(child.gameObject);
                if (shouldKeepGoingDeeper)
                {
                    DoIterate(child.gameObject, shouldRecursive);
                }
            }
        }
    }
}
