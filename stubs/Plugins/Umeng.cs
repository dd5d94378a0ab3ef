// Stand-in for the Umeng analytics SDK (Umeng.Analytics, Umeng.GA), written from the calls in UMScript.cs and
// UmengManager.cs: nothing is sent; each call is recorded in Analytics.Calls and logged.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    /// <summary>
    /// Unlike the Umeng SDK, which sends sessions and events to its analytics service, this stub
    /// sends nothing and only stores each call as text in Calls and logs it.
    /// </summary>
    public class Analytics
    {
        public static readonly List<string> Calls = new List<string>();

        public static string AppKey { get; private set; }
        public static string ChannelId { get; private set; }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            AppKey = appKey;
            ChannelId = channelId;
            Record("StartWithAppKeyAndChannelId " + appKey + " " + channelId);
        }

        public static void Event(string eventId)
        {
            Record("Event " + eventId);
        }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> pair in attributes) pairs.Add(pair.Key + "=" + pair.Value);
            Record("Event " + eventId + " " + string.Join(",", pairs));
        }

        public static void onResume(string appKey, string channelId)
        {
            Record("onResume " + appKey + " " + channelId);
        }

        public static void onPause()
        {
            Record("onPause");
        }

        public static void onKillProcess()
        {
            Record("onKillProcess");
        }

        internal static void Record(string call)
        {
            Calls.Add(call);
            Debug.Log("Umeng: " + call);
        }
    }

    public class GA : Analytics
    {
        public static void StartLevel(string level)
        {
            Record("StartLevel " + level);
        }

        public static void FinishLevel(string level)
        {
            Record("FinishLevel " + level);
        }

        public static void FailLevel(string level)
        {
            Record("FailLevel " + level);
        }

        public static void ProfileSignIn(string userId)
        {
            Record("ProfileSignIn " + userId);
        }

        public static void ProfileSignOff()
        {
            Record("ProfileSignOff");
        }
    }
}
