using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Britenia.Tests
{
    public class BriteniaSDKTests : SceneTest
    {
        /// <summary>
        /// Captures everything written to Console, including Debug.LogWarning output, which carries
        /// the "Warning: " prefix.
        /// </summary>
        private readonly StringWriter _console = new StringWriter();

        public BriteniaSDKTests()
        {
            // xUnit builds a new instance for each test, so each test's capture starts empty.
            Console.SetOut(_console);
        }

        [Fact]
        public void InitOnTheDeviceRaisesOnInitSuccessOnTheNextFrame()
        {
            int succeeded = 0;
            BriteniaSDK.OnInitSuccess += () => succeeded++;

            BriteniaSDK.Init("application");
            Assert.True(BriteniaSDK.IsInit);
            // Success must not be raised inside Init itself; it is expected one frame later.
            Assert.Equal(0, succeeded);
            Frames(1);
            Assert.Equal(1, succeeded);
        }

        [Fact]
        public void InitIsRefusedOffAndroidBelowApi19AndOffArm()
        {
            // Each entry switches one unsupported condition on with true and restores the
            // supported default with false: a Linux player, API 18 (below 19), or an x86
            // processor.
            var unsupported = new Action<bool>[]
            {
                on => Application.platform = on ? RuntimePlatform.LinuxPlayer : RuntimePlatform.Android,
                on => AndroidJavaObject.ApiLevel = on ? 18 : 24,
                on => SystemInfo.processorType = on ? "Intel x86-64" : "ARMv8 Processor",
            };
            foreach (Action<bool> setUnsupported in unsupported)
            {
                // A successful Init comes first, so the refused one must clear IsInit rather than
                // merely leave it false.
                BriteniaSDK.Init("application");
                setUnsupported(true);
                BriteniaSDK.Init("application");
                setUnsupported(false);
                Assert.False(BriteniaSDK.IsInit);
            }
            // Splitting on the warning gives one more piece than there are matches, so this
            // expects exactly one warning per refused Init and none from the accepted ones.
            Assert.Equal(3, _console.ToString().Split("Warning: BriteniaSDK failed to Init").Length - 1);
        }

        [Fact]
        public void LoadAdNeedsInitThenReportsReadyOrError()
        {
            int ready = 0, errors = 0;
            BriteniaSDK.Ads.OnAdReady += () => ready++;
            BriteniaSDK.Ads.OnAdError += () => errors++;
            Application.platform = RuntimePlatform.LinuxPlayer;
            BriteniaSDK.Init("application");
            Application.platform = RuntimePlatform.Android;
            // Reset explicitly because the static flag may still be set from an earlier test.
            BriteniaSDK.Ads.IsAdReady = false;

            BriteniaSDK.Ads.LoadAd("placement");
            Assert.Contains("Warning: BriteniaSDK not initialized", _console.ToString());
            Assert.False(BriteniaSDK.Ads.IsAdReady);

            BriteniaSDK.Init("application");
            BriteniaSDK.Ads.LoadAd("placement");
            Frames(1);
            Assert.True(BriteniaSDK.Ads.IsAdReady);
            Assert.Equal(1, ready);

            // An empty placement is expected to raise OnAdError and clear the ready flag set by
            // the previous load.
            BriteniaSDK.Ads.LoadAd("");
            Frames(1);
            Assert.False(BriteniaSDK.Ads.IsAdReady);
            Assert.Equal(1, errors);
        }

        [Fact]
        public void StartAdFadesTheEnabledCamerasOutLaunchesOnceAndFadesThemBackIn()
        {
            NewCamera();
            NewCamera();
            Camera disabled = NewCamera();
            disabled.enabled = false;
            var results = new List<AdViewResult>();
            BriteniaSDK.Ads.OnAdComplete += results.Add;
            // A lazy query over the static Calls list, so each later use sees the launches
            // recorded up to that point.
            var launches = AndroidJavaObject.Calls.Where(c => c.Method == "startAdActivity");
            BriteniaSDK.Init("application");
            BriteniaSDK.Ads.LoadAd("placement");

            BriteniaSDK.Ads.StartAd();
            Frames(2);
            // A second StartAd during the fade must neither restart it nor launch again.
            BriteniaSDK.Ads.StartAd();
            Frames(3);
            GL.Drawn.Clear();
            Frames(1);
            // Only the two enabled cameras draw, and both are fully faded out after six frames.
            Assert.Equal(new[] { 1f, 1f }, GL.Drawn.Select(d => d.Color.a));
            Assert.Null(disabled.GetComponent<Utilities.ScreenFade>());
            Assert.Equal(new object[] { AndroidJavaObject.CurrentActivity, false }, launches.Single().Args);

            Player.Pause(true);
            Player.Pause(false);
            Assert.Empty(results);
            // Completion waits for the resume, then the fade back in; once that ends, nothing more
            // is drawn.
            Frames(5);
            Assert.True(results.Single().BillableCriteriaMet);
            GL.Drawn.Clear();
            Frames(1);
            Assert.Empty(GL.Drawn);

            // Without a new LoadAd the ad is no longer ready, so no second launch happens.
            BriteniaSDK.Ads.StartAd();
            Frames(5);
            Assert.Single(launches);

            // The native side reports 0 when no ad is loaded.
            BriteniaSDK.Ads.IsAdReady = true;
            BriteniaSDK.Ads.StartAd();
            Frames(5);
            Player.Pause(true);
            Player.Pause(false);
            Frames(5);
            Assert.False(results[1].BillableCriteriaMet);
        }
    }
}
