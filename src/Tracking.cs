/*
 * Sends each tracked event to one GoogleAnalyticsV4 component, created on first use. When
 * DEBUG.TRACKING is set, the event is also written to the log.
 */
using UnityEngine;

public static class Tracking
{
    static GameObject tracking = null;

    public static void track(string category, string action, string optional_label = null, long optional_value = 0)
    {
        analytics.LogEvent(category, action, optional_label, optional_value);

        if (DEBUG.TRACKING)
        {
            Debug.Log("TRACKING: [category] " + category + " [action] " + action + " [optional_label] " + optional_label + " [optional_value] " + optional_value);
        }
    }

    static GoogleAnalyticsV4 analytics
    {
        get
        {
            // The test is also true after the object is destroyed, so it is rebuilt.
            if (null == tracking)
            {
                // The template is inactive, so the component does not start before the tracking
                // IDs are set. The active clone receives those IDs, opens a session, and the
                // template is then destroyed.
                GameObject tracking_template = new GameObject("TrackingManagerTemplate");
                tracking_template.SetActive(false);
                GoogleAnalyticsV4 ga = tracking_template.AddComponent<GoogleAnalyticsV4>();
                ga.androidTrackingCode = Common.appConfig.GoogleAnalyticsID;
                ga.IOSTrackingCode = Common.appConfig.GoogleAnalyticsID;
                ga.otherTrackingCode = Common.appConfig.GoogleAnalyticsID;

                tracking = GameObject.Instantiate(tracking_template);
                tracking.name = "TrackingManager";
                tracking.SetActive(true);
                tracking.GetComponent<GoogleAnalyticsV4>().StartSession();
                GameObject.Destroy(tracking_template);
            }

            return tracking.GetComponent<GoogleAnalyticsV4>();
        }
    }
}
