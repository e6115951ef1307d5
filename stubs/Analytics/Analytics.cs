// Stand-in for Unity Analytics (UnityEngine.Analytics): custom events kept in memory.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        private static readonly List<KeyValuePair<string, IDictionary<string, object>>> events =
            new List<KeyValuePair<string, IDictionary<string, object>>>();

        /// <summary>The events sent so far, by name, each with a copy of its data (null when none).</summary>
        public static IReadOnlyList<KeyValuePair<string, IDictionary<string, object>>> Events
        {
            get { return events; }
        }

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            IDictionary<string, object> copy = eventData == null ? null : new Dictionary<string, object>(eventData);
            events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, copy));
            return AnalyticsResult.Ok;
        }
    }
}
