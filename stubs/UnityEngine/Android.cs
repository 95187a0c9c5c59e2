// Stand-in for the Android device's bridge to Java, not the bridge itself: it answers the two static
// fields that the SDK reads, records the calls to the ad network's Java classes, and throws for
// anything else, as a missing Java member does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>
        /// android.os.Build$VERSION.SDK_INT; the host may set it.
        /// </summary>
        public static int ApiLevel = 24;
        public static readonly AndroidJavaObject CurrentActivity = new AndroidJavaObject("android.app.Activity");

        /// <summary>
        /// Each call to the ad network's Java classes, for the host to read and clear.
        /// </summary>
        public static readonly List<(string Class, string Method, object[] Args)> Calls = new List<(string, string, object[])>();

        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            switch (_className + "." + fieldName)
            {
                case "android.os.Build$VERSION.SDK_INT": return (T)(object)ApiLevel;
                case "com.unity3d.player.UnityPlayer.currentActivity": return (T)(object)CurrentActivity;
                default: throw new MissingFieldException(_className, fieldName);
            }
        }

        public void CallStatic(string methodName, params object[] args)
        {
            switch (_className + "." + methodName)
            {
                case "co.britenia.android.BriteniaSDK.initialize":
                case "co.britenia.android.BriteniaActivity.startAdActivity":
                    Calls.Add((_className, methodName, args));
                    break;
                default: throw new MissingMethodException(_className, methodName);
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
