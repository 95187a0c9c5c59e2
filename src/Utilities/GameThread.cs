/*
 * Drains a command queue once per frame inside Update, so work queued from other threads runs in
 * the Unity frame loop. It also forwards frame and pause notifications as events.
 */
using System;
using UnityEngine;

namespace Britenia.Utilities
{
    public class GameThread : MonoBehaviour
    {
        public event Action OnUpdate;
        public event Action<bool> OnPause;

        private CrossThreadCommandQueue _commands;

        void Awake()
        {
            _commands = new CrossThreadCommandQueue();
            // Keeps the object, and any commands waiting on it, alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        void Update()
        {
            // Queued commands run before OnUpdate subscribers in the same frame.
            _commands.Execute();
            if (OnUpdate != null) { OnUpdate(); }
        }

        public void Enqueue(Action command)
        {
            _commands.Enqueue(command);
        }

        void OnApplicationPause(bool pauseState)
        {
            if (OnPause != null) { OnPause(pauseState); }
        }
    }
}
