/*
 * Shows push notifications in a list, newest first, and turns taps on them into navigation or
 * login approvals. GetView binds each row through a view holder stored in the row's Tag. The row's
 * delete icon passes the notification to the callback given at construction. OnItemClick marks the
 * notification read on the server, then opens a screen on the HomeActivity chosen by the
 * notification type. For login requests it may start ApproveLoginRequest, which sends the MFA
 * approval with token-based retries and, on success, removes the notification through
 * OnItemDeleted. All of these index into _notificationList, which is replaced, not edited, when an
 * item is deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using DalroLio.AndroidApp.Fragments;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Constants;
using DalroLio.Core.BusinessLayer.Model.MFA;
using DalroLio.Core.BusinessLayer.Model.PushNotification;
using DalroLio.Core.ServiceAccessLayer;
using API = DalroLio.Core.ServiceAccessLayer.API;
using Java.Lang;
using Notification = DalroLio.Core.BusinessLayer.Model.PushNotification.Notification;
using LeaveStatus = DalroLio.Core.BusinessLayer.Model.LeaveRequest.LeaveStatus;



namespace DalroLio.AndroidApp.Controls
{
    class DalroLioNotificationsAdapter : BaseAdapter<Notification>
    {
        Activity _context;
        /// <summary>
        /// Reassigned in the constructor and again by OnItemDeleted, so the caller's list is never
        /// changed by this adapter.
        /// </summary>
        List<Notification> _notificationList = new List<Notification>();
        /// <summary>
        /// A row inflated only so GetOffset can measure it; it is cached and never handed to the
        /// list.
        /// </summary>
        View _rowView;
        Action<Notification> _deleteAction;

        public DalroLioNotificationsAdapter(Activity context, IList<Notification> list, Action<Notification> callback)
        {
            _context = context;
            // OrderByDescending is stable, so notifications with equal dates keep their input
            // order.
            _notificationList = list.OrderByDescending(x => x.NotificationDate).ToList();
            _deleteAction = callback;
        }

        /// <summary>
        /// Returns the natural width of the row's container, measured on a detached row rather than
        /// on a visible one.
        /// </summary>
        public float GetOffset()
        {
            if (_rowView == null)
                _rowView = _context.LayoutInflater.Inflate(Resource.Layout.notification_swipe_item, null);
            var container = _rowView.FindViewById<LinearLayout>(Resource.Id.linearLayoutContainer);
            // A spec of 0 encodes MeasureSpec UNSPECIFIED, so MeasuredWidth is the width the
            // content asks for, not one limited by a parent.
            container.Measure(0, 0);
            return container.MeasuredWidth;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so an instance can be stored in View.Tag.
        /// </summary>
        class NotificationViewHolder : Java.Lang.Object
        {
            public ImageView BlueDot { get; set; }
            public TextView TextViewMessage { get; set; }
            public TextView TextViewDate { get; set; }
            /// <summary>
            /// Reset on every bind, because the delete handler is attached only once per inflated
            /// view and must act on whichever row the view currently shows.
            /// </summary>
            public int Position { get; set; }
        }

        public override Notification this[int position] => _notificationList[position];

        public override int Count => _notificationList.Count;

        /// <summary>
        /// Items are read through the typed indexer instead; this Java-side accessor gives nothing.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// Ids are positions, so they shift after a deletion.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            NotificationViewHolder holder;
            var item = _notificationList[position];

            if (convertView == null)
            {
                holder = new NotificationViewHolder();
                holder.Position = position;
                convertView = _context.LayoutInflater.Inflate(Resource.Layout.notification_swipe_item, null); ;
                holder.TextViewMessage = convertView.FindViewById<TextView>(Resource.Id.tvMessage);
                holder.TextViewDate = convertView.FindViewById<TextView>(Resource.Id.tvNotificationDate);
                holder.BlueDot = convertView.FindViewById<ImageView>(Resource.Id.notification_blue_dot);
                var deleteIcon = convertView.FindViewById<ImageView>(Resource.Id.deleteNotification);
                // Reads holder.Position when clicked, not the position at inflation, so a recycled
                // view deletes the item it now shows.
                deleteIcon.Click += (sender, e) => { _deleteAction(_notificationList[holder.Position]); };
                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as NotificationViewHolder;
                holder.Position = position;
            }
            holder.TextViewMessage.Text = item.Message;
            holder.TextViewDate.Text = item.ToDateNotificationString();
            // Invisible rather than Gone keeps the dot's space in the layout whether or not the
            // item is read.
            if (item.Read)
                holder.BlueDot.Visibility = ViewStates.Invisible;
            else
                holder.BlueDot.Visibility = ViewStates.Visible;
          
            return convertView;
        }

        /// <summary>
        /// A null id is ignored. Every entry with a matching id is removed by building a new list;
        /// if nothing matches, the list is unchanged but the view is still refreshed.
        /// </summary>
        public void OnItemDeleted(int? id)
        {
            if (id != null)
            {
                _notificationList = _notificationList.Where(x => x.Id != id).ToList();
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// The read update is sent before routing. Its result is ignored, and the local Read flag
        /// is not changed here.
        /// </summary>
        public void OnItemClick(int position)
        {
            var bundle = new Bundle();
            var activity = _context as HomeActivity;

            // Both callbacks do nothing; the error handler returns true.
            API.PushNotification.UpdateNotification(_notificationList[position].Id, (a) => { }, (a, b) => { return true; });

            var notification = _notificationList[position];

            // EmployeeUpdateLeave and PendingLeave both open the approval screen without a tab
            // argument. ApproverUpdateLeave opens the user's own leave screen with none.
            switch (notification.Type)
            {
                case PushNotificationType.Payslip:
                    activity.ShowPayslipFragment(null);
                    return;
                case PushNotificationType.EmployeeUpdateLeave:
                    activity.UpdateContentFragment(new ApproveLeaveFragment(), "APPROVE LEAVE");
                    return;
                case PushNotificationType.ApproverUpdateLeave:
                    activity.UpdateContentFragment(new MyLeaveFragment(), "MY LEAVE");
                    return;
                case PushNotificationType.ApprovedLeave:
                    // The LeaveDetailsTab argument picks the tab the leave screen opens on: 1 for
                    // approved, 2 (withdrawn) for rejected.
                    bundle.PutInt("LeaveDetailsTab", (int)LeaveStatus.Approved);
                    var fragmentApproved = new MyLeaveFragment();
                    fragmentApproved.Arguments = bundle;
                    activity.UpdateContentFragment(fragmentApproved, "MY LEAVE");
                    return;
                case PushNotificationType.LeaveDenied:
                    bundle.PutInt("LeaveDetailsTab", (int)LeaveStatus.Withdrawn);
                    var fragmentRejected = new MyLeaveFragment();
                    fragmentRejected.Arguments = bundle;
                    activity.UpdateContentFragment(fragmentRejected, "MY LEAVE");
                    return;
                case PushNotificationType.PendingLeave:
                    activity.UpdateContentFragment(new ApproveLeaveFragment(), "APPROVE LEAVE");
                    return;
                // Same approval screen as PendingLeave, but told to open on the Withdrawn tab
                // through the same "LeaveDetailsTab" argument.
                case PushNotificationType.EmployeeWithdrawLeave:
                    bundle.PutInt("LeaveDetailsTab", (int)LeaveStatus.Withdrawn);
                    var fragment = new ApproveLeaveFragment();
                    fragment.Arguments = bundle;
                    activity.UpdateContentFragment(fragment, "APPROVE LEAVE");
                    return;
                case PushNotificationType.TwoFactorAuthenticationRequest:
                    // Without a "browser" entry, tapping a login request does nothing. Only the
                    // APPROVE button starts ApproveLoginRequest; CANCEL has no handler.
                    if (notification.Data != null && notification.Data.ContainsKey("browser"))
                    {
                        var message = UIConstants.LoginRequestMessage(notification.Message, notification.Data["browser"].ToString());
                        activity.ShowPrompt("Login Request", message, (a, b) => { ApproveLoginRequest(activity, notification); }, null, "APPROVE", "CANCEL");
                    }
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Builds the approval from the app's stored user, device id and token plus the
        /// notification's "otp" entry. Only "browser" is checked before this is reached.
        /// </summary>
        void ApproveLoginRequest(HomeActivity activity, Notification notification)
        {
            var mfaRequest = new MfaRequest
            {
                UserCode = activity.DalroLioApplication.Username,
                DeviceId = activity.DalroLioApplication.UniqueID,
                DeviceCode = Auth.GetDeviceCode(activity.DalroLioApplication.UniqueID, activity.DalroLioApplication.SsaToken),
                DeviceModel = MfaHelper.GetDeviceModel(),
                OperatingSystem = MfaHelper.GetOperatingSystem(),
                OTP = notification.Data["otp"].ToString()
            };

            // Captured by onResponse, so the count is shared across every retry of this approval.
            var retryCounter = 0;
            // Transport errors end the attempt with the generic alert; they are not retried.
            Func<System.Exception, string, bool> onError = (ex, message) =>
            {
                activity.ShowAlertDialog("Failed to approve login request.", null);
                return true;
            };
            // Declared first and assigned after, so the lambda can pass itself to the retry call.
            Action<MfaResponse> onResponse = null;
            onResponse = (response) =>
            {
                // A rejection that carries a token is retried with a device code derived from that
                // token. With a limit of 2, at most three requests go out: the first and two
                // retries.
                if (!response.Result && !string.IsNullOrEmpty(response.Token))
                {
                    if (retryCounter < API.MFA.MAX_RETRY_COUNT)
                    {
                        retryCounter++;
                        mfaRequest.DeviceCode = Auth.GetDeviceCode(mfaRequest.DeviceId, response.Token);
                        API.MFA.ApproveAuth(mfaRequest, onResponse, onError);
                        return;
                    }
                }
                // A failure after the last retry, or one without a token, is shown as failed.
                if (!response.Result)
                {
                    activity.ShowAlertDialog("Failed to approve login request.", null);
                    return;
                }
                // On success the returned token replaces the stored SsaToken, and the notification
                // is dropped from the list.
                activity.DalroLioApplication.SsaToken = response.Token;
                OnItemDeleted(notification.Id);
            };
            API.MFA.ApproveAuth(mfaRequest, onResponse, onError);
        }
    }
}
