// Stand-in for the Unity engine, not the engine itself: resources, the renderer (GL records what it
// is given), the device's settings, and the engine's value types, with only the members the SDK calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// Finds path.extension under Resources/ in the program's folder: a .shader is a Shader, a
        /// .prefab a GameObject asset, anything else or missing null.
        /// </summary>
        public static Object Load(string path)
        {
            string fullPath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(fullPath);
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(fullPath) + ".*").FirstOrDefault() : null;
            switch (Path.GetExtension(file))
            {
                case ".shader": return new Shader { name = path };
                case ".prefab": return new GameObject(Path.GetFileName(path), false);
                default: return null;
            }
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest { asset = Load(path) };
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>
    /// Every operation here is finished when it is handed out.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public static class GL
    {
        public const int QUADS = 7;

        /// <summary>
        /// Each primitive drawn, for the host to read and clear; matrices are not kept.
        /// </summary>
        public static readonly List<(int Mode, Vector3[] Vertices, Color Color)> Drawn = new List<(int, Vector3[], Color)>();

        internal static Color _passColor;
        private static int _mode;
        private static readonly List<Vector3> _vertices = new List<Vector3>();

        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }

        public static void LoadOrtho()
        {
        }

        public static void Begin(int mode)
        {
            _mode = mode;
            _vertices.Clear();
        }

        public static void Vertex3(float x, float y, float z)
        {
            _vertices.Add(new Vector3(x, y, z));
        }

        public static void End()
        {
            Drawn.Add((_mode, _vertices.ToArray(), _passColor));
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android
    }

    /// <summary>
    /// Left alone, the device is an Android ARM device; the host may set it otherwise.
    /// </summary>
    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
    }

    public static class SystemInfo
    {
        public static string processorType { get; set; } = "ARMv8 Processor";
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Mathf
    {
        public static float Clamp01(float value)
        {
            return Math.Clamp(value, 0f, 1f);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Vector3
    {
        public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion { w = 1f };
        public float x, y, z, w;
    }
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
