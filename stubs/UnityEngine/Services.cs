// Stand-ins for Unity's platform services (Analytics, Social, Game Center). They record what they were
// asked, for a host or test to read; nothing leaves the machine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>Achievement ids and progress reported, in order.</summary>
        public static readonly List<(string id, double progress)> Reported = new List<(string, double)>();
        public static int AchievementsUIShown;
        /// <summary>Records the report and answers true.</summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Reported.Add((achievementID, progress));
            callback?.Invoke(true);
        }
        public static void ShowAchievementsUI() => AchievementsUIShown++;
        internal static void Reset() { Reported.Clear(); AchievementsUIShown = 0; }
    }
}

namespace UnityEngine.SocialPlatforms { }

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform
    {
        public static int BannersShown;
        public static void ShowDefaultAchievementCompletionBanner(bool value) => BannersShown++;
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>Custom events sent, with their data, in order.</summary>
        public static readonly List<(string name, IDictionary<string, object> data)> Events = new List<(string, IDictionary<string, object>)>();
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add((customEventName, eventData));
            return AnalyticsResult.Ok;
        }
    }
}
