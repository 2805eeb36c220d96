/*
 * An ISystem whose lifecycle hooks do nothing; its only work is GetManager, which returns a
 * component of the asked type from its own GameObject, such as the empty SfxManager.
 */
using Norvelix.Core;
using UnityEngine;

namespace Norvelix.Audio
{
    /// <summary>
    /// Hands out the audio managers on its GameObject.
    /// </summary>
    public class AudioSystem : MonoBehaviour, ISystem
    {
        public void InitSystem()
        {
        }

        public void StartSystem(CavEngine engine)
        {
        }

        public void UpdateSystem(float dt)
        {
        }

        public void OnChangeScene(int index)
        {
        }

        public T GetManager<T>()
        {
            return GetComponent<T>();
        }
    }

    public class SfxManager : MonoBehaviour
    {
    }
}
