// Stand-in for the Unity engine, not the engine itself: the part of the engine that drives the scene.
// A game never calls Player; the host (the example program and the tests) does, in the engine's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour Owner, IEnumerator Body)> Routines = new List<(MonoBehaviour, IEnumerator)>();

        /// <summary>
        /// One frame: Update, the coroutines waiting on null or a finished AsyncOperation, each enabled
        /// camera's render with OnPostRender, then the coroutines waiting on WaitForEndOfFrame.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (Behaviour behaviour in Behaviours())
            {
                if (behaviour.enabled && !behaviour._destroyed) behaviour.Send("Update");
            }
            Resume(r => !(r.Body.Current is WaitForEndOfFrame));
            foreach (Camera camera in Object.FindObjectsOfType<Camera>())
            {
                if (!camera.enabled || camera._destroyed) continue;
                foreach (Behaviour behaviour in camera.gameObject._components.OfType<Behaviour>().ToArray())
                {
                    if (behaviour.enabled) behaviour.Send("OnPostRender");
                }
            }
            Resume(r => r.Body.Current is WaitForEndOfFrame);
        }

        /// <summary>
        /// As when the activity goes to the background (true) and comes back (false).
        /// </summary>
        public static void Pause(bool paused)
        {
            foreach (Behaviour behaviour in Behaviours())
            {
                if (!behaviour._destroyed) behaviour.Send("OnApplicationPause", paused);
            }
        }

        public static void LoadLevel(int level)
        {
            foreach (GameObject gameObject in SceneObjects.Where(g => !g._kept).ToArray()) Object.Destroy(gameObject);
            foreach (Behaviour behaviour in Behaviours())
            {
                if (!behaviour._destroyed) behaviour.Send("OnLevelWasLoaded", level);
            }
        }

        private static Behaviour[] Behaviours()
        {
            return Object.FindObjectsOfType<Behaviour>();
        }

        private static void Resume(Func<(MonoBehaviour Owner, IEnumerator Body), bool> due)
        {
            foreach (var routine in Routines.Where(due).ToArray())
            {
                // A routine ended by a Destroy earlier in this pass is no longer listed.
                if (Routines.Contains(routine) && !routine.Body.MoveNext()) Routines.Remove(routine);
            }
        }
    }
}
