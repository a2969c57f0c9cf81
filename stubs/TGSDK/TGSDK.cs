// Stand-in for the ad SDK (namespace Together): no ad is played. An ad counts as shown one frame
// after ShowAd; a small callback object in the scene then calls AdShowSuccessCallback with the
// scene id, as the SDK's own messages arrive.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Together
{
    public static class TGSDK
    {
        static bool initialized, preloaded;
        static AdCallback callback;

        public static Action<string> AdShowSuccessCallback;

        public static void SetDebugModel(bool debug) { }
        public static void Initialize(string appID) => initialized = true;
        public static void PreloadAd() => preloaded = true;
        public static bool CouldShowAd(string sceneID) => initialized && preloaded;

        public static void ShowAd(string sceneID)
        {
            if (callback == null)
                callback = new GameObject("TGSDKCallback").AddComponent<AdCallback>();
            callback.shown.Add((sceneID, Time.frameCount));
        }

        class AdCallback : MonoBehaviour
        {
            internal readonly List<(string id, int frame)> shown = new List<(string, int)>();

            void Update()
            {
                foreach (var ad in shown.ToArray())
                    if (ad.frame < Time.frameCount)
                    {
                        shown.Remove(ad);
                        AdShowSuccessCallback?.Invoke(ad.id);
                    }
            }
        }
    }
}
