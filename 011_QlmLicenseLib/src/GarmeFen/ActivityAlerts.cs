/*
 * Keeps a list of timed alerts and, on each call to RunAlerts, runs every alert whose last run is
 * older than its frequency, then stamps it with the current time. The web service profile and
 * license from the constructor are kept for the alert runs.
 */
using System;
using System.Collections.Generic;
using QlmAuthentication;
using QlmLicenseLib;

namespace GarmeFen
{
    public class ActivityAlerts
    {
        private List<ActivityAlert> _alerts = new List<ActivityAlert>();
        private QlmServerUtils.WebServiceProfile _wsp;
        private QlmLicense _license;

        public ActivityAlerts(QlmServerUtils.WebServiceProfile wsp, QlmLicense license)
        {
            _license = license;
            _wsp = wsp;
        }

        public void Add(ActivityAlert alert)
        {
            _alerts.Add(alert);
        }

        public void RunAlerts()
        {
            foreach (var alert in _alerts)
            {
                // The test is strictly greater: with frequencyInMinutes 15, an alert last run 20
                // minutes ago runs, but one run exactly 15 minutes ago waits for a later call. A
                // lastRun left at its default DateTime.MinValue makes the alert due on the first
                // call.
                if ((DateTime.Now - alert.lastRun).TotalMinutes > alert.frequencyInMinutes)
                {
                    // lastRun is updated after the alert runs.
                    RunAlert(alert);
                    // If RunAlert throws, this stamp is skipped and the loop ends, so the failing
                    // alert stays due and the alerts after it do not run on that call.
                    alert.lastRun = DateTime.Now;
                }
            }
        }

        private void RunAlert(ActivityAlert a)
        {
        }
    }

    public class ActivityAlert
    {
        public string sql;
        public int frequencyInMinutes;
        public DateTime lastRun;
    }
}
