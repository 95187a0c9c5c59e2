using UnityEngine;
using Xunit;

// The SDK and the engine stand-in keep static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Britenia.Tests
{
    /// <summary>
    /// Each test starts on an empty scene with nothing drawn or called.
    /// </summary>
    public abstract class SceneTest
    {
        protected SceneTest()
        {
            foreach (GameObject gameObject in Object.FindObjectsOfType<GameObject>()) Object.Destroy(gameObject);
            GL.Drawn.Clear();
            AndroidJavaObject.Calls.Clear();
        }

        protected static Camera NewCamera()
        {
            return new GameObject("Camera").AddComponent<Camera>();
        }

        protected static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Player.Frame(0.25f);
        }
    }
}
