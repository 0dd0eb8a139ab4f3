// Stand-in for the analytics service behind the "GoogleAnalyticsGO" object (not the real service): it
// prints each event and keeps it readable.
using System.Collections.Generic;
using UnityEngine;

public class Analytics : MonoBehaviour
{
    public List<string> sentEvents = new List<string>();

    public void sendCustomEvent(string category, string action, string label, int value)
    {
        string sent = category + " | " + action + " | " + label + " | " + value;
        sentEvents.Add(sent);
        print("Analytics event: " + sent);
    }
}
