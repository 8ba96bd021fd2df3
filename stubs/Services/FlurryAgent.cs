// Stand-in for FlurryAgent (Flurry analytics SDK): keeps the logged events in a list instead of sending them.
using System.Collections.Generic;

public class FlurryAgent
{
    public static readonly FlurryAgent Instance = new FlurryAgent();

    public readonly List<string> Events = new List<string>();

    public void logEvent(string eventName)
    {
        Events.Add(eventName);
    }
}
