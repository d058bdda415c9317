// Stands in for the Android host: Firebase Messaging, Google Play services, Material components, App Center and Xamarin.Android.Net as the app uses them (analytics record nothing).
using System;
using System.Collections.Generic;

namespace Android.Gms.Tasks
{
    /// <summary>A finished task with its result.</summary>
    public class Task : Java.Lang.Object
    {
        internal Task(Java.Lang.Object result) { Result = result; }
        public Java.Lang.Object Result { get; }
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>Play services are there on the device.</summary>
        public int IsGooglePlayServicesAvailable(Android.Content.Context context) => ConnectionResult.Success;
        /// <summary>
        /// Any code but Success counts as resolvable here; Play services accepts only some, such as
        /// a missing, disabled or outdated install.
        /// </summary>
        public bool IsUserResolvableError(int errorCode) => errorCode != ConnectionResult.Success;
        /// <summary>
        /// An empty AlertDialog, with both codes ignored; Play services builds one that offers the
        /// fix and answers the activity with requestCode.
        /// </summary>
        public Android.App.Dialog GetErrorDialog(Android.App.Activity activity, int errorCode, int requestCode) => new Android.App.AlertDialog(activity);
    }
}

namespace Android.Gms.Analytics
{
    public class GoogleAnalytics : Java.Lang.Object
    {
        private static readonly GoogleAnalytics Instance = new GoogleAnalytics();
        public static GoogleAnalytics GetInstance(Android.Content.Context context) => Instance;
        public Tracker NewTracker(string trackingId) => new Tracker();
    }

    public class Tracker : Java.Lang.Object
    {
        public void EnableExceptionReporting(bool enable) { }
        public void SetScreenName(string screenName) { }
        public void Send(IDictionary<string, string> hit) { }
    }

    public class HitBuilders : Java.Lang.Object
    {
        public class ScreenViewBuilder : Java.Lang.Object
        {
            public IDictionary<string, string> Build() => new Dictionary<string, string>();
        }

        public class EventBuilder : Java.Lang.Object
        {
            public EventBuilder SetCategory(string category) => this;
            public EventBuilder SetAction(string action) => this;
            public EventBuilder SetLabel(string label) => this;
            public IDictionary<string, string> Build() => new Dictionary<string, string>();
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging : Java.Lang.Object
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        /// <summary>This device's registration token.</summary>
        internal static string Token { get; set; } = "stand-in-fcm-token";

        public Android.Gms.Tasks.Task GetToken() => new Android.Gms.Tasks.Task(Token);
    }

    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data) { Data = data; }
        public IDictionary<string, string> Data { get; }
    }

    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnNewToken(string token) { }
    }
}

namespace Google.Android.Material.Tabs
{
    public class TabLayout : global::Android.Widget.HorizontalScrollView
    {
        public TabLayout(global::Android.Content.Context context) : base(context) { }
        public TabLayout(global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs) { }

        public global::AndroidX.ViewPager.Widget.ViewPager ViewPager { get; private set; }
        /// <summary>
        /// Only stores the pager; Material's TabLayout also makes a tab per adapter page title and
        /// keeps the selection in step.
        /// </summary>
        public void SetupWithViewPager(global::AndroidX.ViewPager.Widget.ViewPager viewPager) { ViewPager = viewPager; }
    }
}

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : global::Android.Widget.ImageButton
    {
        public FloatingActionButton(global::Android.Content.Context context) : base(context) { }
        public FloatingActionButton(global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services) { }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) { }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes { }
}

// Namespaces that the app only names in a using.
namespace Google.Android.Material.TabLayout { internal static class NamespacePlaceholder { } }
namespace Xamarin.Android.Net { internal static class NamespacePlaceholder { } }
