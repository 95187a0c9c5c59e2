using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Britenia.Utilities;
using UnityEngine;
using Xunit;

namespace Britenia.Tests
{
    public class UtilitiesTests : SceneTest
    {
        /// <summary>
        /// Alpha of each quad drawn since the last clear, in draw order.
        /// </summary>
        private static float[] DrawnAlphas()
        {
            return GL.Drawn.Select(d => d.Color.a).ToArray();
        }

        [Fact]
        public void ScreenFadeFadesOutOnceThenBackIn()
        {
            ScreenFade fade = ScreenFade.GetCameraFadeObjects(NewCamera());
            fade.fadeColor = new Color(1f, 0f, 0f, 1f);
            int outFinished = 0, inFinished = 0;
            fade.OnFadeOutFinished += () => outFinished++;
            fade.OnFadeInFinished += () => inFinished++;

            fade.FadeOut();
            Frames(2);
            fade.FadeOut();
            // Five frames yield four quads at 0.25, 0.5, 0.75 and 1. A restart from the second
            // FadeOut would have dropped alpha back, and finishing is reported once.
            Frames(3);
            Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 1f }, DrawnAlphas());
            Assert.Equal(1, outFinished);
            var quad = GL.Drawn[0];
            Assert.Equal(GL.QUADS, quad.Mode);
            Assert.Equal(1f, quad.Color.r);
            // The quad's corners span 0 to 1, which covers the whole screen in the orthographic
            // projection that LoadOrtho sets.
            Assert.Equal(new[] { (0f, 0f), (0f, 1f), (1f, 1f), (1f, 0f) }, quad.Vertices.Select(v => (v.x, v.y)));

            GL.Drawn.Clear();
            fade.FadeIn();
            Frames(5);
            // Fading in mirrors fading out and stops drawing once alpha reaches zero.
            Assert.Equal(new[] { 1f, 0.75f, 0.5f, 0.25f }, DrawnAlphas());
            Assert.Equal(1, inFinished);
        }

        [Fact]
        public void ScreenFadeFadesInOnLevelLoad()
        {
            Camera camera = NewCamera();
            // LoadLevel destroys every object not kept, so this keeps the camera and its fade
            // alive.
            Object.DontDestroyOnLoad(camera.gameObject);
            ScreenFade.GetCameraFadeObjects(camera).FadeOnLevelLoad = true;

            Player.LoadLevel(1);
            Frames(5);
            Assert.Equal(new[] { 1f, 0.75f, 0.5f, 0.25f }, DrawnAlphas());
        }

        [Fact]
        public void ScreenFadeIsAddedOnceAndCleared()
        {
            Camera camera = NewCamera();
            ScreenFade fade = ScreenFade.GetCameraFadeObjects(camera);
            // A second lookup must return the existing component, not add another.
            Assert.Same(fade, ScreenFade.GetCameraFadeObjects(camera));

            ScreenFade.ClearFades(camera);
            Assert.Null(camera.GetComponent<ScreenFade>());
        }

        [Fact]
        public void AsyncPrefabArrivesAsACloneOrNull()
        {
            var arrived = new List<GameObject>();
            AsyncPrefabFromResource.Instantiate("Placeholder", Vector3.zero, Quaternion.identity, arrived.Add);
            AsyncPrefabFromResource.Instantiate("Missing", Vector3.zero, Quaternion.identity, arrived.Add);
            Assert.Empty(arrived);

            Frames(1);
            Assert.Equal("Placeholder(Clone)", arrived[0].name);
            Assert.Contains(arrived[0], Object.FindObjectsOfType<GameObject>());
            Assert.Null(arrived[1]);
            // The loader object is expected to remove itself after delivering.
            Assert.Empty(Object.FindObjectsOfType<AsyncPrefabFromResource>());
        }

        [Fact]
        public async Task GameThreadRunsQueuedCommandsBeforeOnUpdate()
        {
            GameThread gameThread = new GameObject("GameThread").AddComponent<GameThread>();
            var log = new List<string>();
            gameThread.OnUpdate += () => log.Add("update");
            // Four enqueues run on thread-pool threads at once; none may run before the next
            // frame.
            await Task.WhenAll(Enumerable.Range(0, 4).Select(i => Task.Run(() => gameThread.Enqueue(() => log.Add("command")))));
            // A command queued while the queue is being drained must still run in the same Update,
            // before OnUpdate.
            gameThread.Enqueue(() => gameThread.Enqueue(() => log.Add("enqueued by a command")));
            Assert.Empty(log);

            Frames(1);
            Assert.Equal(new[] { "command", "command", "command", "command", "enqueued by a command", "update" }, log);
        }

        [Fact]
        public void GameThreadSurvivesLevelLoadsAndForwardsPause()
        {
            GameThread gameThread = new GameObject("GameThread").AddComponent<GameThread>();
            int ran = 0;
            bool? paused = null;
            gameThread.OnPause += p => paused = p;

            // The test never calls DontDestroyOnLoad, so the GameThread must keep itself across
            // the load for the command to run.
            Player.LoadLevel(1);
            gameThread.Enqueue(() => ran++);
            Frames(1);
            Assert.Equal(1, ran);
            // Pause reaches OnPause at once, without waiting for a frame.
            Player.Pause(true);
            Assert.True(paused);
        }
    }
}
