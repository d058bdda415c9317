/*
 * Provides the shared screen logic for leave request lists: a three-tab ViewPager of pending,
 * approved and withdrawn requests, a from/to date label that opens a date range picker, and a
 * share menu item enabled according to the shown tab. A derived class must assign _view before
 * this OnCreateView runs, states through IsMyLeave whether it shows the user's own leave, and
 * hands loaded data to SetupFirstLeavePageFragments, which sets the default range and builds the
 * pages. Picking a new range only updates the dates and label here; OnDateSelected is virtual so a
 * derived class can add its own work. The shown tab is kept in HomeActivity.CurrentTabPosition so
 * a new instance reopens on it.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using AndroidX.Core.View;
using Android.Widget;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.Summary;
using DalroLio.AndroidApp.Controls.LeaveRequest;
using System.Linq;
using DalroLio.AndroidApp.Fragments.Dialogs;
using System.Collections.Generic;
using AndroidX.Fragment.App;

namespace DalroLio.AndroidApp.Fragments
{
    public abstract class BaseLeaveFragment : BaseFragment, IOnDateRangeSelectedListener, ViewPager.IOnPageChangeListener
    {
        /// <summary>
        /// This class never assigns it. The derived class must set it to its inflated layout before
        /// calling base.OnCreateView, which looks up the pager, date label and tabs inside it.
        /// </summary>
        protected View _view;
        protected ViewPager _viewPager;
        protected TextView _tvFromToDate;
        private DateTime _startDate, _endDate;
        protected List<string> ListLeaveData { get; set; }

        /// <summary>
        /// True selects MyLeaveFragment's share item and the per-entry count test in
        /// ChangeStatusShareButton. False selects ApproveLeaveFragment's share item and the
        /// collection count test.
        /// </summary>
        protected abstract bool IsMyLeave { get; }

        private int _selectedTab;

        /// <summary>
        /// These indexes match the order in which SetupLeavePageFragments hands the three page
        /// fragments to the pager adapter.
        /// </summary>
        const int PENDING  =  0;
        const int APPROVED =  1;
        const int WITHDRAWN =  2;

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView (inflater, container, savedInstanceState);
            _viewPager = _view.FindViewById<ViewPager> (Resource.Id.leave_status_viewpager);
            // An explicit LeaveDetailsTab argument takes priority over the tab remembered from the
            // last page change.
            if (Arguments != null && Arguments.ContainsKey ("LeaveDetailsTab")) {
                _selectedTab = Arguments.GetInt ("LeaveDetailsTab");
            } else {
                _selectedTab = HomeActivity.CurrentTabPosition;
            }

            _tvFromToDate = _view.FindViewById<TextView> (Resource.Id.tvFromToDate);
            SetupLeaveStatusViewPagerIndicator();
            // Setting the shared toolbar's elevation to zero removes its shadow.
            ViewCompat.SetElevation (DalroLioSupportActionBar, 0);

            // The picker opens on the current range and reports the new one through
            // IOnDateRangeSelectedListener, which this fragment implements.
            _tvFromToDate.Click += (a, b) =>
            {
                var picker = DateRangePickerDialogFragment.NewInstance(this, _startDate, _endDate);
                picker.Show(Activity.SupportFragmentManager, null);
            };
            return _view;
        }

        private void SetupLeaveStatusViewPagerIndicator()
        {
            // A limit of 3 keeps up to three pages on each side of the current one alive. With
            // only three tabs, no page fragment is destroyed while swiping.
            _viewPager.OffscreenPageLimit = 3;
        }

        protected void SetupLeavePageFragments(IList<LeaveRequestData> listLeaveRequestData)
        {
            HideProgressDialog();
            // When every LeaveRequestData holds no requests, an alert is shown, the search flag is
            // reset, and the existing pages are left as they are.
            if (listLeaveRequestData.All(x => x.LeaveRequests.Count == 0))
            {
                ShowAlertDialog("There are no Leave Requests in selected date range.");
                ApproveLeaveFragment.IsSearch = false;
                return;
            }

            // For a search, the shared static collections on LeavePageFragment are emptied before
            // the new page fragments are created.
            if (ApproveLeaveFragment.IsSearch)
            {
                LeavePageFragment.PendingLeaveRequests.Clear();
                LeavePageFragment.ApprovedLeaveRequests.Clear();
                LeavePageFragment.WithdrawnLeaveRequests.Clear();
            }

            // The old adapter is detached first, then a fresh one is built on the child fragment
            // manager, so the tabs are rebuilt from the new data.
            _viewPager.Adapter   = null;
            var pendingFragment  = LeavePageFragment.CreateLeavePageFragment (listLeaveRequestData, LeaveStatus.Pending .ToString(), IsMyLeave);
            var approvedFragment = LeavePageFragment.CreateLeavePageFragment (listLeaveRequestData, LeaveStatus.Approved.ToString(), IsMyLeave);
            // The third tab is built from Withdrawn requests.
            var withdrawnFragment = LeavePageFragment.CreateLeavePageFragment (listLeaveRequestData, LeaveStatus.Withdrawn.ToString(), IsMyLeave);
            _viewPager.Adapter   = new LeaveFragmentPagerAdapter (ChildFragmentManager, pendingFragment, approvedFragment, withdrawnFragment);

            TabLayout tabLayout  = _view.FindViewById<TabLayout> (Resource.Id.leave_sliding_tabs);
            // The tabs follow the pager. This fragment then listens for page changes to track the
            // tab and update the share button.
            tabLayout.SetupWithViewPager (_viewPager);
            _viewPager.AddOnPageChangeListener (this);
            _viewPager.CurrentItem = _selectedTab;
            // Uses the tab shown, which the pager does not report when it is already its current
            // page.
            ChangeStatusShareButton(IsMyLeave, _selectedTab);
        }

        protected void SetupFirstLeavePageFragments(IList<LeaveRequestData> listLeaveRequestData)
        {
            DateRangeHelper.GetDateRangeDefaultDates(listLeaveRequestData, out _startDate, out _endDate);
            // Both dates are shown as the day without a leading zero, the abbreviated month name
            // and a four-digit year.
            _tvFromToDate.Text = $"From {_startDate.ToString("d MMM yyyy")} to {_endDate.ToString("d MMM yyyy")}";
            SetupLeavePageFragments(listLeaveRequestData);
        }

        /// <summary>
        /// Months arrive zero-based and get one added, so startMonth 0 becomes month 1. This only
        /// stores the range and refreshes the label; no data is reloaded here.
        /// </summary>
        protected virtual void OnDateSelected(int startDay, int startMonth, int startYear, int endDay, int endMonth, int endYear)
        {
            _startDate = new DateTime(startYear, startMonth + 1, startDay);
            _endDate = new DateTime(endYear, endMonth + 1, endDay);
            _tvFromToDate.Text = $"From {_startDate.ToString("d MMM yyyy")} to {_endDate.ToString("d MMM yyyy")}";
        }

        /// <summary>
        /// An explicit interface implementation that forwards to the overridable OnDateSelected.
        /// </summary>
        void IOnDateRangeSelectedListener.OnDateRangeSelected(int startDay, int startMonth, int startYear, int endDay, int endMonth, int endYear)
        {
            OnDateSelected(startDay, startMonth, startYear, endDay, endMonth, endYear);
        }

        public void OnPageScrollStateChanged (int state)
        {
        }

        public void OnPageScrolled (int position, float positionOffset, int positionOffsetPixels)
        {
        }

        /// <summary>
        /// Writes the position back to the static HomeActivity.CurrentTabPosition so it outlives
        /// this fragment, then refreshes the share button for the new tab.
        /// </summary>
        public void OnPageSelected (int position)
        {
            HomeActivity.CurrentTabPosition = position;
            _selectedTab = position;
            ChangeStatusShareButton(IsMyLeave, _selectedTab);
        }

        /// <summary>
        /// For the user's own leave, a tab counts as empty when the first entry of its collection
        /// holds no requests. For approvals, it counts as empty when the collection itself has no
        /// entries. An empty tab disables the matching share menu item; any other tab enables it.
        /// </summary>
        private void ChangeStatusShareButton(bool isMyLeave, int currentTabPosition)
        {
            if (isMyLeave)
            {
                if (currentTabPosition == PENDING && LeavePageFragment.PendingLeaveRequests.First().Value.Count == 0 || 
                    currentTabPosition == APPROVED && LeavePageFragment.ApprovedLeaveRequests.First().Value.Count == 0 || 
                    currentTabPosition == WITHDRAWN && LeavePageFragment.WithdrawnLeaveRequests.First().Value.Count == 0)
                { 
                    MyLeaveFragment.ShareMenuItem.SetEnabled(false);
                }
                else
                {
                    MyLeaveFragment.ShareMenuItem.SetEnabled(true);
                }
            }
            else
            {
                if ((currentTabPosition == PENDING && LeavePageFragment.PendingLeaveRequests.Count == 0) || 
                    (currentTabPosition == APPROVED && LeavePageFragment.ApprovedLeaveRequests.Count == 0) || 
                    (currentTabPosition == WITHDRAWN && LeavePageFragment.WithdrawnLeaveRequests.Count == 0))
                { 
                    ApproveLeaveFragment.ShareMenuItem.SetEnabled(false);
                }
                else
                {
                    ApproveLeaveFragment.ShareMenuItem.SetEnabled(true);
                }
            }
        }
    }
}
