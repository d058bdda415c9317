/*
 * Lists the current user's own leave requests, building on BaseLeaveFragment with IsMyLeave set to
 * true. OnCreateView inflates the layout, hides the add button, requests leave for a default date
 * range and empties LeavePageFragment's shared pending, approved and withdrawn lists. The toolbar
 * menu, rebuilt on every resume, offers add and share, and the share item starts disabled. Picking
 * a new date range sends another request for that range, which is handled by
 * SetupLeavePageFragments instead of the first-load handler.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using System.Collections.Generic;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.TabLayout;
using DalroLio.AndroidApp.Controls.LeaveRequest;
using AndroidX.AppCompat.App;
using DalroLio.Core.BusinessLayer.GoogleAnalytics;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.Summary;
using DalroLio.Core.ServiceAccessLayer.API;
using DalroLio.Core.BusinessLayer;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace DalroLio.AndroidApp.Fragments
{
    public class MyLeaveFragment : BaseLeaveFragment, AndroidX.AppCompat.Widget.Toolbar.IOnMenuItemClickListener
    {
        #region Private Properties
        private Google.Android.Material.FloatingActionButton.FloatingActionButton addLeaveFab;
        #endregion

        /// <summary>
        /// Static, and reassigned every time the menu is set up, so it always refers to the share
        /// item of the most recently built toolbar.
        /// </summary>
        public static IMenuItem ShareMenuItem { get; set; }

        protected override bool IsMyLeave => true;

        public MyLeaveFragment()
        {
            Title = "MY LEAVE";
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();
            // The toolbar menu is rebuilt on every resume, which also disables the share item
            // again.
            SetupMenuForToolbar(Resource.Menu.menu_my_leave);
        }

        protected override void SetupMenuForToolbar(int? resId)
        {
            base.SetupMenuForToolbar(resId);


            // The share item stays disabled until something enables it through ShareMenuItem.
            ShareMenuItem = DalroLioSupportActionBar.Menu.FindItem(Resource.Id.shareLeaveItem).SetEnabled(false);

            DalroLioSupportActionBar.SetOnMenuItemClickListener(this);
        }
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.menu_my_leave, menu);
        }

        /// <summary>
        /// Handles add and share directly; every other item falls through to the base options
        /// handling.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.addLeaveItem:
                    UpdateFragmentForLeaveRequest();
                    return true;
                case Resource.Id.shareLeaveItem:
                    ShareLeaveResquest();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        public override View OnCreateView(
                    LayoutInflater inflater, ViewGroup container,
                    Bundle savedInstanceState)
        {
            // _view is assigned before the base call, and the base call's return value is
            // discarded in favour of this layout.
            _view = inflater.Inflate(Resource.Layout.LeaveRequestSummaryFrag, null);

            base.OnCreateView(inflater, container, savedInstanceState);

            addLeaveFab = _view.FindViewById< Google.Android.Material.FloatingActionButton.FloatingActionButton >(Resource.Id.addLeaveFab);
            // The button starts hidden, but its click handler is still attached in case it is
            // shown later.
            addLeaveFab.Visibility = ViewStates.Gone;

            addLeaveFab.Click += (sender, e) => {
                BaseActivity.SendGAEvent(new GAEvent
                {
                    Action = GAEventAction.Select,
                    Category = GAEventCategory.MyLeave,
                    Label = "Add New Leave"
                });

                UpdateFragmentForLeaveRequest();
            };

            ShowProgressDialog("Loading data...");

            var start = DalroLio.Core.BusinessLayer.DateRangeHelper.GetDefaultStartDate(false);
            var end = DalroLio.Core.BusinessLayer.DateRangeHelper.GetDefaultEndDate(false);
            
            // The first load is handled by SetupFirstLeavePageFragments; later date changes use
            // SetupLeavePageFragments.
            Core.ServiceAccessLayer.API.Leave.GetMyLeaveRequests(SetupFirstLeavePageFragments, HandleException, start, end);
                          
            // These are shared static lists, so they are emptied here so that a new view does not
            // show entries left from an earlier one.
            LeavePageFragment.PendingLeaveRequests.Clear();
            LeavePageFragment.ApprovedLeaveRequests.Clear();
            LeavePageFragment.WithdrawnLeaveRequests.Clear();

            return _view;
        }

        public void UpdateFragmentForLeaveRequest()
        {
            if (!(Activity is HomeActivity activity))
                return;

            // Starts a new request with no leave type preselected, unlike the shortcuts on the
            // leave summary screen.
            activity.ShowLeaveRequestFragment(DalroLioLeaveRequest.NewLeaveRequest(), true, true);
        }

        public void ShareLeaveResquest()
        {
            var gevent = new GAEvent
            {
                Action = GAEventAction.List,
                Category = GAEventCategory.ShareLeaveRequest,
                Label = "Share Leave Request"
            };
            this.BaseActivity.SendGAEvent(gevent);
            var shareHelper = new LeaveRequestShare(this);
            shareHelper.ShareLeaveRequest(true);
        }


        protected override  void OnDateSelected(int startDay, int startMonth, int startYear, int endDay, int endMonth, int endYear)
        {
            base.OnDateSelected(startDay, startMonth, startYear, endDay, endMonth, endYear);

            // The picker gives zero-based months, so 1 is added: startMonth 0 becomes month 1,
            // January.
            var start = new DateTime(startYear, startMonth + 1, startDay);
            var end = new DateTime(endYear, endMonth + 1, endDay);

            ShowProgressDialog("Loading data...");
            Core.ServiceAccessLayer.API.Leave.GetMyLeaveRequests(SetupLeavePageFragments, HandleException, start, end);

        }
    }
}
