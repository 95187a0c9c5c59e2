/*
 * Bridges Unity to the native Android ad library. Init checks platform, API level and CPU, then
 * registers static callbacks and starts native initialization. Native callbacks only set flags or
 * store values, and queue the public events on a GameThread so handlers run from its Update.
 * StartAd fades every enabled camera to black before launching the ad activity. OnAdFinished fades
 * those same cameras back in and reports the stored view result.
 */
using System;
using System.Linq;
using UnityEngine;
using AOT;

namespace Britenia
{
	using ScreenFade = Utilities.ScreenFade;
	using GameThread = Utilities.GameThread;
	using GameObjectUtilities = Utilities.GameObjectUtilties;

	public sealed class AdViewResult
	{
		public readonly bool BillableCriteriaMet;

		internal AdViewResult(bool billableCriteriaMet) {
			BillableCriteriaMet = billableCriteriaMet;
		}
	}

	public class BriteniaSDK
	{
		#region DllImports & callbacks
		[System.Runtime.InteropServices.DllImport("BriteniaSDK_Android_NativeLibrary")]
		private static extern void BriteniaSDK_RegisterCallbacks(
			OnInitSuccess_t onInitSuccess,
			OnAdReady_t onAdReady,
			OnAdComplete_cb_t onAdComplete,
			OnAdError_t onAdError);
		
		[System.Runtime.InteropServices.DllImport("BriteniaSDK_Android_NativeLibrary")]
		private static extern void BriteniaSDK_Init(string applicationID);
		
		[System.Runtime.InteropServices.DllImport("BriteniaSDK_Android_NativeLibrary")]
		private static extern void BriteniaSDK_LoadAd(string placementID);
		
		[System.Runtime.InteropServices.DllImport("BriteniaSDK_Android_NativeLibrary")]
		private static extern void BriteniaSDK_StartAd(bool isStereo);
		
		private static AndroidJavaObject currentActivity;
		private static AndroidJavaClass briteniaAdActivityClass;

        public delegate void OnInitSuccess_t();
        public static event OnInitSuccess_t OnInitSuccess;

        public delegate void OnInitFailure_t(string message);

        public delegate void OnAdReady_t();
        public delegate void OnAdComplete_t(AdViewResult result);
        private delegate void OnAdComplete_cb_t(byte result);
        public delegate void OnAdError_t();
		
		private static GameThread _gameThread;
		/// <summary>
		/// The enabled cameras captured by StartAd. OnAdFinished reuses this array so it fades in
		/// exactly the cameras that were faded out.
		/// </summary>
		private static Camera[] _lastEyes = null;
        /// <summary>
        /// Written by the native completion callback and read once when fade-in finishes, then
        /// reset to false.
        /// </summary>
        private static bool _lastViewResult;
		#endregion
		#region Properties
        /// <summary>
        /// Becomes true only when the native init-success callback arrives, not when Init returns.
        /// </summary>
        public static bool IsInit { get; private set; }
		#endregion
		
		public static void Init(string applicationID)
		{
			if (Application.platform != RuntimePlatform.Android)
			{
				Debug.LogWarning("BriteniaSDK failed to Init: unsupported platform");
				IsInit = false;
				return;
			}
			
			// API level 19 is the minimum accepted; any lower value leaves IsInit false and stops
			// before anything native is touched.
			if (GetSDKLevel() < 19)
			{
				Debug.LogWarning("BriteniaSDK failed to Init: Android API Level lower than 19");
				IsInit = false;
				return;
			}
			if (CPUArchitectureIsArm() == false)
			{
				Debug.LogWarning("BriteniaSDK failed to Init: CPU architecture not supported");
				IsInit = false;
				return;
			}
			
			// Created before the callbacks are registered, because every callback enqueues onto
			// this object.
			_gameThread = GameObjectUtilities.CreateObjectWithBehaviour<GameThread>("BriteniaSDK");
			
			AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			currentActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			
			AndroidJavaClass briteniaAndroidSdkClass = new AndroidJavaClass("co.britenia.android.BriteniaSDK");
			briteniaAndroidSdkClass.CallStatic("initialize", new object[] { currentActivity });
			
			briteniaAdActivityClass = new AndroidJavaClass("co.britenia.android.BriteniaActivity");

			// Callbacks are registered before BriteniaSDK_Init so that an init-success report from
			// native code has somewhere to go.
			BriteniaSDK_RegisterCallbacks(OnInitSuccess_cb, Ads.OnAdReady_cb, Ads.OnAdComplete_cb_impl, Ads.OnAdError_cb);
			BriteniaSDK_Init(applicationID);
		}

		private static int GetSDKLevel()
		{
			AndroidJavaObject version = new AndroidJavaObject("android.os.Build$VERSION");
			return version.GetStatic<int>("SDK_INT");
		}

		private static bool CPUArchitectureIsArm()
		{
			// Case-insensitive substring test, so any processorType containing "arm" in any case
			// passes.
			return (SystemInfo.processorType.ToUpper().Contains("ARM"));
		}
		
		[MonoPInvokeCallback(typeof(OnInitSuccess_t))]
    	private static void OnInitSuccess_cb()
    	{
			IsInit = true;
			// Only the event is deferred to the game thread. IsInit is set immediately in the
			// callback.
			_gameThread.Enqueue(delegate()
			{
				if (OnInitSuccess != null)
					OnInitSuccess();
			});
    	}
		
		/// <summary>
		/// Shared guard for the public ad calls. It logs a warning and returns false until init
		/// success has arrived.
		/// </summary>
		private static bool GetIsInit()
		{
			if (IsInit) 
			{
				return true;
			}
			
			
			Debug.LogWarning("BriteniaSDK not initialized");

			return false;
		}

		public static class Ads
		{
			/// <summary>
			/// True from the moment the fade-out finishes until BriteniaActivity sees the app
			/// resume. While set, StartAd returns early.
			/// </summary>
			public static bool IsLeavingForAd = false;
			public static bool IsAdReady = false;
			
			public static event OnAdReady_t OnAdReady;
			public static event OnAdComplete_t OnAdComplete;
			public static event OnAdError_t OnAdError;
			
			public static void LoadAd(string placementID) 
			{
				if (!BriteniaSDK.GetIsInit()) return;
				
				BriteniaSDK_LoadAd(placementID);
			}

			public static void StartAd()
			{
				if (!BriteniaSDK.GetIsInit()) return;
				
				if (IsAdReady)
				{
					StartAd(isStereo:false);
				}
			}

			/// <summary>
			/// Called only from BriteniaActivity. It tells the native library to start the ad and
			/// then opens the Java ad activity over currentActivity.
			/// </summary>
			internal static void LaunchAd(bool isStereo)
			{
				BriteniaSDK_StartAd(isStereo);
                briteniaAdActivityClass.CallStatic("startAdActivity", new object[] { currentActivity, isStereo });
			}

			private static void StartAd(bool isStereo)
			{
				if (Application.platform != RuntimePlatform.Android) return;
				if (!GetIsInit()) return;
			
				if (IsLeavingForAd) return;

				if (IsAdReady == false)
				{
					Debug.LogWarning("Britenia Ad not ready");
					return;
				}

				// Only enabled cameras are captured. The completion callback is attached to the
				// last one, so the ad launches once that camera's fade-out ends.
				_lastEyes = Camera.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();

				Camera eye;


				for (int i = 0; i < _lastEyes.Length; i++)
				{
					eye = _lastEyes[i];
					if (eye == null) continue;
					if(i == (_lastEyes.Length-1))
					{
						FadeSceneOut(eye, delegate() 
						{
                            // Guards against launching twice if the callback runs again. IsAdReady
                            // is cleared so a new LoadAd is needed before the next ad.
                            if (!IsLeavingForAd)
                            {
                                IsLeavingForAd = true;
                                IsAdReady = false;
                                BriteniaActivity.StartActivity(isStereo);
                            }
                        });
					}
					else
					{
						FadeSceneOut(eye);
					}
				}
			}

			private static void FadeSceneOut(Camera camera, System.Action callback = null)
			{
				ScreenFade fadeSystem = ScreenFade.GetCameraFadeObjects(camera);
                if (callback != null)
                {
                    fadeSystem.OnFadeOutFinished += callback;
                }

                fadeSystem.FadeOut();
			}

			private static void FadeSceneIn(Camera camera, System.Action callback = null)
			{
				ScreenFade fadeSystem = ScreenFade.GetCameraFadeObjects(camera);
                
                if (callback != null)
                {
                    fadeSystem.OnFadeInFinished += callback;
                }

				fadeSystem.FadeIn();
			}
			
			[MonoPInvokeCallback(typeof(OnAdComplete_cb_t))]
			internal static void OnAdComplete_cb_impl(byte result)
			{
				// A byte of 1 means true; any other byte value means false.
				_lastViewResult = result == 1;
			}

			[MonoPInvokeCallback(typeof(OnAdReady_t))]
			internal static void OnAdReady_cb()
			{
				IsAdReady = true;
				_gameThread.Enqueue(delegate()
				{
					if (OnAdReady != null)
						OnAdReady();
				});
			}
			
			[MonoPInvokeCallback(typeof(OnAdError_t))]
            internal static void OnAdError_cb()
			{
				IsAdReady = false;
				_gameThread.Enqueue(delegate()
				{
					if (OnAdError != null)
						OnAdError();
				});
			}
			
			/// <summary>
			/// Runs the fade-in from the game thread. OnAdComplete fires only after the last
			/// captured camera's fade-in finishes.
			/// </summary>
			internal static void OnAdFinished()
			{
				_gameThread.Enqueue(delegate()
				{
					Debug.Log("OnAdFinished executing");
					
					Camera eye;

					for (int i = 0; i < _lastEyes.Length; i++)
					{
						eye = _lastEyes[i];
						if (eye == null) continue;
						if(i == (_lastEyes.Length-1))
						{
							FadeSceneIn(eye, delegate()
							{
								AdViewResult viewResult = new AdViewResult(_lastViewResult);
								_lastViewResult = false;

								if (OnAdComplete != null)
									OnAdComplete(viewResult);

							});
						}
						else
						{
							FadeSceneIn(eye);
						}
					}
				});
			}
		}
	}
}
