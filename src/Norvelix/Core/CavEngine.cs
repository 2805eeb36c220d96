/*
 * Collects the ISystem components on its GameObject once in Awake and calls InitSystem on each.
 * Start calls StartSystem on each, and every Update passes Time.deltaTime to them in the order
 * they were added. It subscribes to SceneManager.sceneLoaded in Awake and unsubscribes in
 * OnDestroy, passing each loaded scene's build index on to every system. A scene loaded before
 * Awake therefore reaches no system.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Norvelix.Core
{
    /// <summary>
    /// What Unity calls: brings up the systems on its GameObject and passes frames and scene loads
    /// on to them.
    /// </summary>
    public class CavEngine : MonoBehaviour
    {
        /// <summary>
        /// Filled once in Awake, so a system added to the GameObject later is never called.
        /// </summary>
        ISystem[] m_systems;

        public T GetSystem<T>()
        {
            return GetComponent<T>();
        }

        void Awake()
        {
            m_systems = GetComponents<ISystem>();
            foreach (var system in m_systems)
            {
                system.InitSystem();
            }
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        void Start()
        {
            foreach (var system in m_systems)
            {
                system.StartSystem(this);
            }
        }

        void Update()
        {
            foreach (var system in m_systems)
            {
                system.UpdateSystem(Time.deltaTime);
            }
        }

        void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            foreach (var system in m_systems)
            {
                system.OnChangeScene(scene.buildIndex);
            }
        }
    }
}
