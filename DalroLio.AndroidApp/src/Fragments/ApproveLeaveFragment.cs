/*
 * Shows the approve-leave screen for reportees' leave requests. On creation it asks the leave API
 * for the default date range and passes the results to SetupFirstLeavePageFragments. Picking new
 * dates asks again, passes the results to SetupLeavePageFragments and sets IsSearch. The toolbar
 * menu is installed on each resume, with its share item disabled and kept in a static property.
 * Tapping that item logs an analytics event and then shares through LeaveRequestShare.
 */
using System;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using DalroLio.Core.BusinessLayer.GoogleAnalytics;
using DalroLio.Core.BusinessLayer.Model.Summary;
using DalroLio.AndroidApp.Controls.LeaveRequest;
using DalroLio.Core.ServiceAccessLayer;
using DalroLio.Core.BusinessLayer;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using API = DalroLio.Core.ServiceAccessLayer.API;

namespace DalroLio.AndroidApp.Fragments;

public class ApproveLeaveFragment : BaseLeaveFragment, Toolbar.IOnMenuItemClickListener
{
    /// <summary>
    /// Static, so it holds the share item of whichever fragment set up its toolbar last;
    /// SetupMenuForToolbar stores it already disabled.
    /// </summary>
    public static IMenuItem ShareMenuItem { get; set; }

    public static bool IsSearch { get; set; }
    protected override bool IsMyLeave => false;

    public ApproveLeaveFragment()
    {
        this.Title = "APPROVE LEAVE";
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
        Android.OS.Bundle savedInstanceState)
    {
        _view = inflater.Inflate(Resource.Layout.fragment_approve_leave, null);
        base.OnCreateView(inflater, container, savedInstanceState);

        ShowProgressDialog("Loading data...");

        var defaultStartDate = DateRangeHelper.GetDefaultStartDate(false);
        var defaultEndDate = DateRangeHelper.GetDefaultEndDate(false);
        API.Leave.GetReporteeLeaveRequests(SetupFirstLeavePageFragments, HandleException, defaultStartDate,
            defaultEndDate);

        // The three static lists on LeavePageFragment are emptied on each view creation, after the
        // request has been sent.
        LeavePageFragment.PendingLeaveRequests.Clear();
        LeavePageFragment.ApprovedLeaveRequests.Clear();
        LeavePageFragment.WithdrawnLeaveRequests.Clear();

        return _view;
    }

    protected override void OnDateSelected(int startDay, int startMonth, int startYear, int endDay, int endMonth,
        int endYear)
    {
        base.OnDateSelected(startDay, startMonth, startYear, endDay, endMonth, endYear);
        // The picker month is zero-based, so startMonth 0 with startDay 5 gives the fifth of
        // January of startYear; an impossible day or month makes the DateTime constructor throw.
        var startDate = new DateTime(startYear, startMonth + 1, startDay);
        var endDate = new DateTime(endYear, endMonth + 1, endDay);

        ShowProgressDialog("Loading data...");
        IsSearch = true;
        API.Leave.GetReporteeLeaveRequests(SetupLeavePageFragments, HandleException, startDate, endDate);
    }

    public override void OnResume()
    {
        base.OnResume();
        this.SetupMenuForToolbar(Resource.Menu.approve_leave);
    }

    protected override void SetupMenuForToolbar(int? resId)
    {
        base.SetupMenuForToolbar(resId);

        ShareMenuItem = this.DalroLioSupportActionBar.Menu.FindItem(Resource.Id.menu_leave_share)
            .SetEnabled(false);
        this.DalroLioSupportActionBar.SetOnMenuItemClickListener(this);
    }

    public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
    {
        inflater.Inflate(Resource.Menu.approve_leave, menu);
    }

    public bool OnMenuItemClick(IMenuItem item)
    {
        var itemId = item.ItemId;
        if (itemId == Resource.Id.menu_leave_share)
        {
            ShareLeaveResquest();
            return true;
        }

        // Any other item falls back to the base options handling, and its result is returned.
        return base.OnOptionsItemSelected(item);
    }

    public void ShareLeaveResquest()
    {
        GAEvent gAEvent = new GAEvent()
        {
            Action = GAEventAction.Click,
            Category = GAEventCategory.ShareLeaveRequest,
            Label = "Share Leave Request"
        };
        BaseActivity.SendGAEvent(gAEvent);

        var leaveRequestShare = new LeaveRequestShare(this);
        leaveRequestShare.ShareLeaveRequest(false);
    }
}
