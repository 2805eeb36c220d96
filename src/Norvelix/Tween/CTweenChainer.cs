using System;
using System.Collections.Generic;
using UnityEngine;

namespace Norvelix.Tween
{
    /// <summary>
    /// A named tween on a GameObject: in a game the prefab holds it, for CTweenChainer to find.
    /// </summary>
    public class CTweenData : MonoBehaviour
    {
        public string m_name;
        public MoveData[] m_moves;
    }

    /// <summary>
    /// Plays named tweens, found on GameObjects, one after another.
    /// </summary>
    public class CTweenChainer
    {
        readonly Dictionary<string, CTweenMove> m_tweens = new Dictionary<string, CTweenMove>();
        List<CTweenMove> m_chain;
        int m_chainIndex;
        Action m_onComplete;

        /// <summary>
        /// Registers the named tweens on gameObject and, when isRecursive, on its children at any
        /// depth.
        /// </summary>
        public void Add(GameObject gameObject, bool isRecursive)
        {
            AddTweens(gameObject);
            if (isRecursive)
            {
                GameObjectExt.IterateChildren(gameObject, child =>
                {
                    AddTweens(child);
                    return true;
                });
            }
        }

        public void PlayExistingTween(string[] names, Action onComplete)
        {
            m_chain = new List<CTweenMove>();
            foreach (var name in names)
            {
                m_chain.Add(m_tweens[name]);
            }
            m_chainIndex = 0;
            m_onComplete = onComplete;
            m_chain[0].Start();
        }

        public void Update(float dt)
        {
            if (m_chain == null)
            {
                return;
            }
            m_chain[m_chainIndex].UpdateTween(dt);
            if (m_chain[m_chainIndex].IsPlaying)
            {
                return;
            }
            if (++m_chainIndex < m_chain.Count)
            {
                m_chain[m_chainIndex].Start();
                return;
            }
            // Cleared first, so onComplete may play the next chain.
            m_chain = null;
            m_onComplete?.Invoke();
        }

        void AddTweens(GameObject gameObject)
        {
            foreach (var data in gameObject.GetComponents<CTweenData>())
            {
                m_tweens[data.m_name] = new CTweenMove(gameObject, data.m_moves, TargetType.RectTransform);
            }
        }
    }
}
