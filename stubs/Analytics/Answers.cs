// Stand-in for Fabric Answers (analytics): each event is written as one Debug.Log line.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Fabric.Answers
{
    public static class Answers
    {
        /// <summary>
        /// Nothing is sent anywhere, whereas Fabric's Answers submits the event to its analytics
        /// service.
        /// </summary>
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes)
        {
            Debug.Log("Answers.LogCustom: " + eventName + " " + JsonConvert.SerializeObject(customAttributes));
        }

        public static void LogContentView(string contentName, string contentType, string contentId, Dictionary<string, object> customAttributes)
        {
            Debug.Log("Answers.LogContentView: " + contentName + " " + JsonConvert.SerializeObject(new { contentType, contentId, customAttributes }));
        }
    }
}
