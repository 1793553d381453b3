// Stand-in for Unity Analytics: each event is written as one Debug.Log line.
namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName)
        {
            Debug.Log("Analytics.CustomEvent: " + customEventName);
        }
    }
}
