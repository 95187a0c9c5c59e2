/*
 * Shows an ad by creating a single hidden BriteniaActivity object, which starts the native ad
 * activity and then waits for the app to resume. When the app comes back from the ad, it destroys
 * itself, clears the static handle and hands control back to BriteniaSDK.Ads.OnAdFinished.
 */
using UnityEngine;
using Britenia.Utilities;

namespace Britenia
{
    internal sealed class BriteniaActivity : MonoBehaviour
    {
        /// <summary>
        /// Holds the live instance between launch and return, so a second StartActivity reuses it
        /// instead of creating another object.
        /// </summary>
        private static BriteniaActivity _currentActivity = null;
        
        internal static void StartActivity(bool isStereo)
        {
            if (_currentActivity != null)
            {
                _currentActivity.Launch(isStereo);
            }
            else
            {
                _currentActivity = GameObjectUtilties.CreateObjectWithBehaviour<BriteniaActivity>("BriteniaActivity");
                _currentActivity.Launch(isStereo);
            }
        }

        private void Launch(bool isStereo)
        {
            BriteniaSDK.Ads.LaunchAd(isStereo:false);
        }

        private void OnApplicationPause(bool pauseState)
        {
            // Only a resume (pauseState false) while an ad launch is flagged counts as coming back
            // from the ad. Clearing the flag first lets the next StartAd proceed, and nulling the
            // handle makes the next StartActivity build a fresh object.
            if (pauseState == false && BriteniaSDK.Ads.IsLeavingForAd)
            {
                BriteniaSDK.Ads.IsLeavingForAd = false;
                GameObject.Destroy(gameObject);
                _currentActivity = null;

                BriteniaSDK.Ads.OnAdFinished();
            }
        }
    }
}
