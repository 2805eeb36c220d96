/*
 * Finds the persisters on its GameObject as IPersister<object>, which the interface's covariance
 * allows for any class T. InitSystem hands all of them one shared JsonDataSerializer, and
 * StartSystem passes this GamePersisters to each. Both methods run GetComponents afresh.
 */
using Norvelix.Core;
using UnityEngine;

namespace Norvelix.Serialization
{
    /// <summary>
    /// Brings up the persisters on its GameObject and hands them out.
    /// </summary>
    public class GamePersisters : MonoBehaviour, ISystem
    {
        public void InitSystem()
        {
            var serializer = new JsonDataSerializer();
            foreach (var persister in GetComponents<IPersister<object>>())
            {
                persister.Init(serializer);
            }
        }

        public void StartSystem(CavEngine engine)
        {
            foreach (var persister in GetComponents<IPersister<object>>())
            {
                persister.StartPersister(this);
            }
        }

        public void UpdateSystem(float dt)
        {
        }

        public void OnChangeScene(int index)
        {
        }

        public T GetPersister<T>()
        {
            return GetComponent<T>();
        }
    }
}
