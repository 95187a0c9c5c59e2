// Stand-in for the Unity engine, not the engine itself: the scene's objects and behaviours with only
// the members that the SDK calls. UnityEngine.Player plays the engine's part for the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661 // Equality stays by reference; == also sees a destroyed object as null.
    public class Object
    {
        internal bool _destroyed;

        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            return (a is null || a._destroyed) ? (b is null || b._destroyed) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static void Destroy(Object obj)
        {
            if (!(obj is null) && !obj._destroyed)
            {
                obj.OnDestroyed();
            }
        }

        internal virtual void OnDestroyed()
        {
            _destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target)._kept = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Player.SceneObjects.Concat<Object>(Player.SceneObjects.SelectMany(g => g._components)).OfType<T>().ToArray();
        }

        /// <summary>
        /// Puts a copy of a GameObject asset into the scene; null throws, as in the engine.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("No original to copy.", nameof(original));
            return original is GameObject ? new GameObject(original.name + "(Clone)") : (Object)original.MemberwiseClone();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _kept;

        public GameObject(string name) : this(name, true)
        {
        }

        /// <summary>
        /// An asset, such as a loaded prefab, is not in the scene.
        /// </summary>
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            if (inScene) Player.SceneObjects.Add(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            _components.Add(component);
            if (component is Behaviour behaviour)
            {
                behaviour.Send("Awake");
                if (behaviour.enabled) behaviour.Send("OnEnable");
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        internal override void OnDestroyed()
        {
            foreach (Component component in _components.ToArray()) Destroy(component);
            Player.SceneObjects.Remove(this);
            base.OnDestroyed();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal override void OnDestroyed()
        {
            gameObject._components.Remove(this);
            Player.Routines.RemoveAll(r => ReferenceEquals(r.Owner, this));
            base.OnDestroyed();
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                bool wasEnabled = _enabled;
                _enabled = value;
                if (value && !wasEnabled) Send("OnEnable");
            }
        }

        /// <summary>
        /// Calls the message by name on the behaviour's type, private ones too, as the engine does.
        /// </summary>
        internal void Send(string message, params object[] args)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
        }

        internal override void OnDestroyed()
        {
            Send("OnDestroy");
            base.OnDestroyed();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine to its first yield at once; Player.Frame resumes it.
        /// </summary>
        public void StartCoroutine(System.Collections.IEnumerator routine)
        {
            if (routine.MoveNext()) Player.Routines.Add((this, routine));
        }
    }

    public class Camera : Behaviour
    {
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Color color;

        public Material(Shader shader)
        {
            if (shader == null) throw new ArgumentNullException(nameof(shader));
        }

        public bool SetPass(int pass)
        {
            GL._passColor = color;
            return true;
        }
    }
}
