/*
 * Sends a Unity Analytics custom event named by the category, with the action and, in the second
 * overload, a label as its parameters.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

public static class AnalyticsScript
{
    public static void SendEvent(string category, string action)
    {
        Analytics.CustomEvent(category, new Dictionary<string, object> { { "action", action } });
    }

    public static void SendEvent(string category, string action, string label)
    {
        Analytics.CustomEvent(category, new Dictionary<string, object> { { "action", action }, { "label", label } });
    }
}
