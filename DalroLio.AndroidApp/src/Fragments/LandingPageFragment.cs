using DalroLio.AndroidApp.Controls;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer.Constants;
using static DalroLio.Core.BusinessLayer.Extensions;
using DalroLio.Core.BusinessLayer.Model.LeaveBalance;
using DalroLio.Core.BusinessLayer.Model.Summary;
using DalroLio.Core.ServiceAccessLayer.API;
using Android.OS;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using API = DalroLio.Core.ServiceAccessLayer.API;
namespace DalroLio.AndroidApp.Fragments
{
    /// <summary>
    /// Home screen whose ViewPager pages are only added after the summary web call returns. Until
    /// then the progress dialog blocks input.
    /// </summary>
    public class LandingPageFragment : BaseFragment
    {
        private IList<View> _pageControllerCircles;
        private LandingFragmentPagerAdapter _pagerAdapter;
        private string _serialisedSummaryInfo;

        private View _fragmentView;
        private LinearLayout _pageControllerContainer;

        private bool _isAnnualLeaveAvailable { get; set; }

        public LandingPageFragment() : base()
        {
            Title = "HOME";
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // display loading popup to prevent user from making action on an incomplete screen
            ShowProgressDialog("Loading data...");
            
            // initialise view
            base.OnCreateView(inflater, container, savedInstanceState);
            _fragmentView = inflater.Inflate(Resource.Layout.LandingPage, container, false);

            // initialise ViewPager to support pagination
            _pagerAdapter = new LandingFragmentPagerAdapter(ChildFragmentManager,
                                                            _fragmentView.FindViewById<AndroidX.ViewPager.Widget.ViewPager>(Resource.Id.ViewPager),
                                                            UpdateOnPageSelected, UpdateIndicatorContainerBackground,BaseActivity);

            // initialise page controllers
            _pageControllerCircles = new List<View>()
            {
                _fragmentView.FindViewById(Resource.Id.PageController_SummaryFragment),
                _fragmentView.FindViewById(Resource.Id.PageController_PayrollSummaryFragment)
            };
            _pageControllerContainer = _fragmentView.FindViewById<LinearLayout>(Resource.Id.ViewPagerCircleContainer);

            // get summary info from HR webservice
            API.Summary.GetSummaryInfo(true, SummaryInfoCallback, HandleException);

            return _fragmentView;
        }

        /// <summary>
        /// Summary is serialised once and passed as a JSON string argument to both summary pages.
        /// When no annual leave exists, the pay day page shows the leave balances instead of a
        /// separate leave page.
        /// </summary>
        private void SummaryInfoCallback(SummaryInfo summaryInfo)
        {
            // serialise summary object so it can be passed into fragments later
            _serialisedSummaryInfo = JsonConvert.SerializeObject(summaryInfo);

            // determine whether screen is to show leave
            _isAnnualLeaveAvailable = summaryInfo.LeaveSummaries != null && summaryInfo.LeaveSummaries.HasAnnualLeave();

            // add summary fragment (Leave Balance is to remain on Pay Day screen if no leave info is available)
            _pagerAdapter.AddNewPage<SummaryFragment>(new FragmentArgument
                {
                    ArgumentName    = "SummaryInfo",
                    ArgumentValue   = _serialisedSummaryInfo
                },
                new FragmentArgument
                {
                    ArgumentName    = "ShowLeaveBalancesOnPayDayScreen",
                    ArgumentValue   = !_isAnnualLeaveAvailable
                });

            // annual leave json just exist if both available tasks are finished without exceptions
            if (_isAnnualLeaveAvailable)
            {
                var annualLeaveTask     = API.Leave.GetAnnualLeaveInformation(HandleException);
                var availableLeaveTasks = API.Leave.GetAvailableLeaveTypes(HandleException);

                // Both leave requests must finish before the leave page is added. Otherwise
                // SetupScreen is never reached from this path and the progress dialog stays open.
                ApiRequest.ProcessTasks(new Task[] { annualLeaveTask, availableLeaveTasks }, LeaveWidgetInfoCallback, HandleException);
            }
            else
            {
                SetupScreen();
            }
        }

        private void LeaveWidgetInfoCallback(Task[] completedTasks)
        {
            // The casts depend on the order of the task array passed in: annual leave info first,
            // available leave types second.
            var leaveInfoTask       = (Task<AnnualLeaveInfo>)completedTasks[0];
            var availableLeaveTasks = (Task<IList<LeaveTypeSummary>>)completedTasks[1];

            var leaveInfo           = leaveInfoTask.Result;
            var availableLeaveTypes = availableLeaveTasks.Result;

            _pagerAdapter.AddNewPage<LeaveSummaryFragment>(new FragmentArgument
                {
                    ArgumentName    = "SummaryInfo",
                    ArgumentValue   = _serialisedSummaryInfo
                },
                new FragmentArgument
                {
                    ArgumentName    = "AnnualLeaveInfo",
                    ArgumentValue   = JsonConvert.SerializeObject(leaveInfo)
                }, new FragmentArgument
                {
                    ArgumentName    = "AvailableLeaveTypes",
                    ArgumentValue   = JsonConvert.SerializeObject(availableLeaveTypes.Where(x => DalroLioConstants.AnnualLeaveTypeIds.Contains(x.LeaveTypeId) || DalroLioConstants.SickLeaveTypeIds.Contains(x.LeaveTypeId)).ToList())
                });

            SetupScreen();
        }

        /// <summary>
        /// Pages are added after Summary (and Leave when present) in the order PublicHoliday then
        /// PayrollSummary. Circles get the leave circle when present, then the public holiday
        /// circle, after the two created in OnCreateView.
        /// </summary>
        private void SetupScreen()
        {
            // add public holidays fragment
            _pagerAdapter.AddNewPage<PublicHolidayFragment>();

            // add additional page controller circle dynamically if leave summary page exists
            if (_isAnnualLeaveAvailable)
            {
                var leaveSummaryPageController = _pageControllerContainer.FindViewById(Resource.Id.PageController_LeaveSummaryFragment);
                leaveSummaryPageController.Visibility = ViewStates.Visible;
                _pageControllerCircles.Add(leaveSummaryPageController);
            }

            // add payroll summary fragment
            _pagerAdapter.AddNewPage<PayrollSummaryFragment>();

            // add additional page controller circle if public holidays page exists
            var publicHolidayPageController = _pageControllerContainer.FindViewById(Resource.Id.PageController_PublicHolidaysFragment);
            publicHolidayPageController.Visibility = ViewStates.Visible;
            _pageControllerCircles.Add(publicHolidayPageController);

            // make page controller container visible
            _pageControllerContainer.Visibility = ViewStates.Visible;

            // setup ViewPager adapter
            _pagerAdapter.SetupViewPager();

            // toggle previous landing page selection when screen gets recreated
            _pagerAdapter.SetCurrentItem(DalroLioApplication.PreferredLandingPage);
            // PreferredLandingPage is kept from an earlier visit. If that visit had the leave page
            // and this one does not, SetCurrentItem ignores it, so the circle of the page actually
            // shown is marked.
            _pageControllerCircles[_pagerAdapter.CurrentPosition].Background = ContextCompat.GetDrawable(Activity, Resource.Drawable.main_list_control_box);

            // hide loading popup
            HideProgressDialog();
        }

        /// <summary>
        /// Page index 2 shows the content description and clears the action bar menu. Page 1 keeps
        /// the menu, and every other page clears it.
        /// </summary>
        public void UpdateOnPageSelected(int previousPos, int currentPos)
        {
            // display content description only on the third page
            if (currentPos == 2)
            {
                (Activity as HomeActivity)?.DalroLioSupportActionBar.Menu?.Clear();
                Activity.FindViewById<TextView>(Resource.Id.LandingPage_ContentDescription).Visibility = ViewStates.Visible;
            }
            else
            {
                Activity.FindViewById<TextView>(Resource.Id.LandingPage_ContentDescription).Visibility = ViewStates.Gone;
                if (currentPos != 1)
                {
                    (Activity as HomeActivity)?.DalroLioSupportActionBar.Menu?.Clear();
                }
            }

            // save preferred landing page
            DalroLioApplication.PreferredLandingPage = currentPos;

            // Guards the circle list, which can be shorter than the number of pages. The previous
            // index is not checked separately.
            if (currentPos < _pageControllerCircles.Count)
            {
                _pageControllerCircles[previousPos].Background = ContextCompat.GetDrawable(Activity, Resource.Drawable.main_list_control_box_deselected);
                _pageControllerCircles[currentPos].Background   = ContextCompat.GetDrawable(Activity, Resource.Drawable.main_list_control_box);
            }
        }

        public void UpdateIndicatorContainerBackground(bool isWhiteBackground)
        {
            if (isWhiteBackground)
            {
                _pageControllerContainer.SetBackgroundColor(Color.White);
            }
            else
            {
                _pageControllerContainer.SetBackgroundColor(new Color(ContextCompat.GetColor(this.Activity, Resource.Color.header_button_color)));
            }
        }
    }
}
