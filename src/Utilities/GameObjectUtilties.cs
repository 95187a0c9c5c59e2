/*
 * Creates a new empty GameObject with the given name and returns the component of type T added to
 * it.
 */
using UnityEngine;

namespace Britenia.Utilities
{
    internal static class GameObjectUtilties
    {
        public static T CreateObjectWithBehaviour<T>(string name) where T : MonoBehaviour
        {
            GameObject go = new GameObject(name);
            return go.AddComponent<T>();
        }
    }
}
