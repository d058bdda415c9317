/*
 * Shows the user's push-notification list and lets them clear it. Opening the screen resets the
 * launcher badge, the stored badge count and the activity's unread counter to zero. It then
 * fetches the list asynchronously behind a progress dialog. The success callback binds a fresh
 * adapter and reveals a Clear All view that lives in the hosting activity's layout, not in this
 * fragment's own view. OnStart and OnStop show and hide that shared view with its click listener,
 * OnReceivedNotification repeats the reset-and-fetch path, and confirming Clear All deletes on the
 * server and then binds an empty adapter.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using DalroLio.AndroidApp.Controls;
using DalroLio.AndroidApp.Helper.Notifications;
using DalroLio.Core.BusinessLayer.Model.PushNotification;
using DalroLio.Core.ServiceAccessLayer.API;
using Notification = DalroLio.Core.BusinessLayer.Model.PushNotification.Notification;

namespace DalroLio.AndroidApp.Fragments
{
    /// <summary>
    /// Implements the click listener itself so it can be handed to the activity-owned Clear All
    /// view; OnClick filters by view id.
    /// </summary>
    internal class NotificationsFragment : BaseFragment, View.IOnClickListener
    {
        private ListView _listView;
        /// <summary>
        /// Found through the activity rather than this fragment's view, and null until the first
        /// successful load, which is why OnStart and OnStop check it before use.
        /// </summary>
        private TextView _clearAll;

        public NotificationsFragment()
        {
            Title = "NOTIFICATIONS";
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.layout_notifications, null);
            _listView = view.FindViewById<ListView>(Resource.Id.listView);
            // Opening the list counts as reading everything, so every unread indicator is zeroed
            // before the fetch starts.
            AppBadgeHelper.SetBadge(Activity, 0);
            ((Activity as HomeActivity).TextViewNotificationCounter as View).Visibility =
                ViewStates.Gone; // hide unread notification before mark all read
            SharedPreferencesHelper.SaveIntValue(Activity,
                Helper.AndroidConstants.SharePrefNotificationBadgeNumber, 0);
            ShowProgressDialog("Loading data...");
            PushNotification.GetNotifications(GetNotificationSuccess, HandleException);
            return view;
        }

        private void GetNotificationSuccess(IList<Notification> notifications)
        {
            // The user may have left the screen before the list arrived.
            if (Activity == null)
                return;
            HideProgressDialog();
            // A new adapter replaces any earlier one on each load, so a refresh rebuilds the list
            // entirely from the fetched data.
            var notificationAdapter = new DalroLioNotificationsAdapter(Activity, notifications, a => { });
            _listView.Divider = null;
            _listView.Adapter = notificationAdapter;
            // Removing before adding keeps exactly one handler even though this callback runs
            // again on every refresh; otherwise each reload would add another handler and one tap
            // would be handled several times.
            _listView.ItemClick -= ListViewOnItemClick;
            _listView.ItemClick += ListViewOnItemClick;

            DisplayMetrics metrics = new DisplayMetrics();
            Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);

            _clearAll = Activity.FindViewById<TextView>(Resource.Id.clearAll);
            _clearAll.Background = null;
            _clearAll.Text = "Clear All";
            _clearAll.SetOnClickListener(this);
            _clearAll.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Taps are forwarded by position to the bound notifications adapter; both places that set
        /// the adapter use that type.
        /// </summary>
        private void ListViewOnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ((_listView.Adapter) as DalroLioNotificationsAdapter).OnItemClick(e.Position);
        }

        /// <summary>
        /// Shows the shared Clear All view again, with its listener, when the screen comes back
        /// after OnStop hid it.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            if (_clearAll != null)
            {
                _clearAll.SetOnClickListener(this);
                _clearAll.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// The Clear All view belongs to the activity, so it is unhooked and hidden here or it
        /// would stay on screen and keep calling this fragment after the screen is stopped.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();

            if (_clearAll != null)
            {
                _clearAll.SetOnClickListener(null);
                _clearAll.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Refresh for a newly received notification: the same zeroing and fetch as on creation,
        /// ending in GetNotificationSuccess, which rebinds the adapter and the single ItemClick
        /// handler.
        /// </summary>
        public void OnReceivedNotification()
        {
            SharedPreferencesHelper.SaveIntValue(Activity,
                Helper.AndroidConstants.SharePrefNotificationBadgeNumber, 0);
            AppBadgeHelper.SetBadge(Activity, 0);
            ShowProgressDialog("Loading data...");
            PushNotification.GetNotifications(GetNotificationSuccess, HandleException);
        }

        public void OnClick(View v)
        {
            // Clearing happens only after confirmation; Cancel does nothing, and the positive
            // button starts the server delete, whose success empties the list.
            if (v.Id == Resource.Id.clearAll)
                new AndroidX.AppCompat.App.AlertDialog.Builder(Activity, Resource.Style.AlertDialogCustom)
                    .SetMessage("Do you want to clear all notifications?")
                    .SetNegativeButton(Resource.String.alert_cancel, (a, b) => { })
                    .SetPositiveButton("Clear All",
                        (a, b) => { PushNotification.DeleteNotifications(DeleteNotificationsSuccess, HandleException); })
                    .Create().Show();
        }

        private void DeleteNotificationsSuccess(string result)
        {
            // Binds an empty adapter instead of refetching, so the list shows nothing once the
            // server reports the delete done.
            _listView.Adapter = new DalroLioNotificationsAdapter(Activity,
                new List<Notification>(), a => { });
        }
    }
}
