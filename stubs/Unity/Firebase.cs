// Stand-in for Firebase Analytics (Firebase Unity SDK): each event is printed as "[analytics] name" and kept in Events.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void LogEvent(string name)
        {
            Events.Add(name);
            Host.Emit("[analytics] " + name);
        }
    }
}
