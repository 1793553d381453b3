// Stand-in for the AppsFlyer SDK (attribution analytics): each event is written as one Debug.Log line.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace AppsFlyerSDK
{
    public static class AppsFlyer
    {
        public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
        {
            Debug.Log("AppsFlyer.trackRichEvent: " + eventName + " " + JsonConvert.SerializeObject(eventValues));
        }
    }
}
