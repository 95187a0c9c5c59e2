// The start: a short program that plays the host, the engine's part through UnityEngine.Player, and a
// game's script that shows one ad and loads one prefab.
using System;
using System.Linq;
using Britenia;
using Britenia.Utilities;
using UnityEngine;

if (args.Length < 3)
{
    Console.WriteLine("usage: dotnet run --project example -- APPLICATION_ID PLACEMENT_ID PREFAB");
    return 1;
}

bool adComplete = false;
new GameObject("Main Camera").AddComponent<Camera>();
BriteniaSDK.OnInitSuccess += () => Console.WriteLine("OnInitSuccess");
BriteniaSDK.Ads.OnAdReady += () => Console.WriteLine("OnAdReady");
BriteniaSDK.Ads.OnAdError += () => Console.WriteLine("OnAdError");
BriteniaSDK.Ads.OnAdComplete += result =>
{
    adComplete = true;
    Console.WriteLine("OnAdComplete: BillableCriteriaMet " + result.BillableCriteriaMet);
};

BriteniaSDK.Init(args[0]);
Frames(2);
BriteniaSDK.Ads.LoadAd(args[1]);
Frames(2);

BriteniaSDK.Ads.StartAd();
for (int i = 0; i < 100 && !AndroidJavaObject.Calls.Any(c => c.Method == "startAdActivity"); i++) Frames(1);
// Android pauses the game while the ad's activity is up and resumes it when that is closed.
Player.Pause(true);
Player.Pause(false);
for (int i = 0; i < 100 && !adComplete; i++) Frames(1);

AsyncPrefabFromResource.Instantiate(args[2], Vector3.zero, Quaternion.identity,
    prefab => Console.WriteLine("Prefab arrived: " + (prefab == null ? "null" : prefab.name)));
Frames(2);
return 0;

static void Frames(int count)
{
    for (int i = 0; i < count; i++) Player.Frame(0.1f);
}
