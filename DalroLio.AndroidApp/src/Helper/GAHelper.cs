/*
 * Builds screen-view and event hits from the caller's data and sends them through a Google
 * Analytics tracker.
 */
using Android.Gms.Analytics;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.GoogleAnalytics;
using DalroLio.Core.BusinessLayer.Model;

namespace DalroLio.AndroidApp.Helper
{
    public class GAHelper
    {
        private const int UserRoleCustomDimensionIndex = 1;

        public static void SendScreenHit(Tracker gaTracker, UserRoles userRole, string screenName)
        {
            var builder = new HitBuilders.ScreenViewBuilder();
            // The screen name is set on the tracker itself, so it stays attached to later hits
            // from that tracker until it is changed.
            gaTracker.SetScreenName(screenName);
            gaTracker.Send(builder.Build());
        }

        public static void SendEventHit(Tracker gaTracker, UserRoles userRole, GAEvent gaEvent)
        {
            var builder = new HitBuilders.EventBuilder();
            // Category and action are enums and are sent by member name through ToString; the
            // label is sent as given.
            builder.SetCategory(gaEvent.Category.ToString()).SetAction(gaEvent.Action.ToString()).SetLabel(gaEvent.Label);
            gaTracker.Send(builder.Build());
        }
    }
}
