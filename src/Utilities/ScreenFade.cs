/*
 * Fades a camera's view to or from a solid color by drawing a full-screen quad after the camera
 * renders. The coroutines step alpha over fadeTime seconds and then raise one-shot finished
 * events. GetCameraFadeObjects attaches at most one instance per camera on demand.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Britenia.Utilities
{
    public class ScreenFade : MonoBehaviour
    {
        public float fadeTime = 1.0f;
        public Color fadeColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);

        /// <summary>
        /// The alpha used by OnPostRender. A value of 0 or less skips drawing entirely.
        /// </summary>
        private float lastAlpha;
        private Material fadeMaterial;
        private bool isFading;

        public bool FadeOnLevelLoad;

        public event Action OnFadeInFinished;
        public event Action OnFadeOutFinished;

        void Awake()
        {
            // Loads the fade shader from Resources; the material built from it is destroyed in
            // OnDestroy.
            var fadeShader = Resources.Load("Britenia/FullscreenFade") as Shader;
            fadeMaterial = new Material(fadeShader);
        }

        void OnEnable()
        {
            if (FadeOnLevelLoad)
            {
                StartCoroutine(FadeInProcedure());
            }
        }

        void OnLevelWasLoaded(int level)
        {
            if (FadeOnLevelLoad)
            {
                StartCoroutine(FadeInProcedure());
            }
        }

        void OnDestroy()
        {
            if (fadeMaterial != null)
            {
                Destroy(fadeMaterial);
            }
        }

        public void FadeIn()
        {
            StartCoroutine(FadeInProcedure());
        }

        public void FadeOut()
        {
            // A fade-out request made while any fade is running is ignored.
            if (isFading) { return; }
            StartCoroutine(FadeOutProcedure());
        }

        IEnumerator FadeInProcedure()
        {
            float elapsedTime = 0.0f;
            var color = fadeMaterial.color = fadeColor;
            color.a = 1;
            lastAlpha = color.a;
            fadeMaterial.color = color;
            isFading = true;

            while (elapsedTime < fadeTime)
            {
                yield return new WaitForEndOfFrame();

                elapsedTime += Time.deltaTime;

                // Alpha falls from 1 to 0. For example, with fadeTime 1 and 0.25 s elapsed, alpha
                // is 0.75; the clamp keeps the last step at exactly 0.
                color.a = 1.0f - Mathf.Clamp01(elapsedTime / fadeTime);
                lastAlpha = color.a;
                fadeMaterial.color = color;
            }

            isFading = false;
            // Forced to 0 so OnPostRender stops drawing even if the last frame left a small alpha.
            lastAlpha = 0;

            if (OnFadeInFinished != null)
            {
                OnFadeInFinished();
                // Handlers are cleared after running, so each subscription fires for one fade
                // only.
                OnFadeInFinished = null;
            }
        }

        IEnumerator FadeOutProcedure()
        {
            float elapsedTime = 0.0f;
            var color = fadeMaterial.color = fadeColor;
            color.a = 0;
            fadeMaterial.color = color;
            isFading = true;

            while (elapsedTime < fadeTime)
            {
                yield return new WaitForEndOfFrame();

                elapsedTime += Time.deltaTime;

                color.a = Mathf.Clamp01(elapsedTime / fadeTime);
                lastAlpha = color.a;
                fadeMaterial.color = color;
            }
            isFading = false;
            // Alpha stays at 1 after fade-out, so the screen remains covered until a fade-in runs.
            lastAlpha = 1;

            if (OnFadeOutFinished != null)
            {
                OnFadeOutFinished();
                OnFadeOutFinished = null;
            }
        }

        void OnPostRender()
        {
            if (lastAlpha <= 0) return;

            fadeMaterial.SetPass(0);
            GL.PushMatrix();
            // LoadOrtho maps the viewport to 0 to 1 on both axes, so this unit quad covers the
            // whole view.
            GL.LoadOrtho();
            GL.Begin(GL.QUADS);
            GL.Vertex3(0f, 0f, 0f);
            GL.Vertex3(0f, 1f, 0f);
            GL.Vertex3(1f, 1f, 0f);
            GL.Vertex3(1f, 0f, 0f);
            GL.End();
            GL.PopMatrix();
        }

        public static ScreenFade GetCameraFadeObjects(Camera camera)
        {
            var fades = camera.GetComponent<ScreenFade>();
            if (fades == null)
            {
                fades = camera.gameObject.AddComponent<ScreenFade>();
            }
            return fades;
        }

        /// <summary>
        /// Removes the fade component from the camera, if it has one.
        /// </summary>
        public static void ClearFades(Camera camera)
        {
            var fades = camera.GetComponent<ScreenFade>();
            if (fades != null)
            {
                Destroy(fades);
            }
        }
    }
}
