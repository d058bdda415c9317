/*
 * Lists public holidays for a country chosen from a popup menu. When its view is created it shows
 * a progress dialog, forces a garbage collection, shows a country badge that lives in the
 * activity's layout and requests the country list. Once the countries arrive, they become items in
 * a popup anchored on the badge, and the holidays for the country returned by
 * GetSelectedCountryItem are requested from today on. The result is bound to the list, which is
 * scrolled to the nearest upcoming event. Tapping the badge opens the popup, and picking a country
 * repeats the holiday request for that country. OnStart and OnStop show and hide the shared badge.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using DalroLio.AndroidApp.Fragments;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.Summary;
using DalroLio.Core.ServiceAccessLayer.API;
using static Android.Views.View;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace DalroLio.AndroidApp
{
    public class PublicHolidayFragment : BaseFragment, Toolbar.IOnMenuItemClickListener, PopupMenu.IOnMenuItemClickListener, IOnClickListener
    {
        private ListView _listview;
        private View _rootView;
        private PopupMenu _popupMenu;
        private IList<CountryInfo> _countries;
        private TextView _tvCountry;

        public PublicHolidayFragment()
        {
            Title = "Public Holiday";
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _rootView = inflater.Inflate(Resource.Layout.holiday_list, null);
            _listview = _rootView.FindViewById<ListView>(Resource.Id.listViewHoliday);
            GetCountryData();
            return _rootView;
        }

        /// <summary>
        /// Called after the first load and after every country change. It replaces the adapter,
        /// scrolls to the helper's nearest upcoming index and hides the progress dialog that the
        /// caller opened.
        /// </summary>
        private void GetListPublicHolidaySuccess(IList<PublicHolidayInfo> publicHolidays)
        {
            var helper = new PublicHolidayHelper();
            helper.PublicHolidays = publicHolidays;
            _listview.Adapter = new PublicHolidayItemAdapter(Activity as BaseActivity, helper.PublicHolidays);
            _listview.Divider = null;
            _listview.SetSelection(helper.NearestUpcomingEventIndex);
            HideProgressDialog();
        }

        private void GetCountryData()
        {
            ShowProgressDialog("Loading data...");

            #region Force to Garbage Collection
            // GC.Collect runs a blocking full collection, and WaitForPendingFinalizers then waits
            // for finalizers queued by it. Both run every time the view is created.
            try
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex);
            }

            #endregion

            // The country badge belongs to the activity layout, not this fragment's view, so it is
            // shown here and OnStop hides it again when leaving.
            _tvCountry = Activity.FindViewById<TextView>(Resource.Id.tvCountry);
            _tvCountry.Visibility = ViewStates.Visible;
            PublicHolidays.GetCountries(GetCountryDataSuccess, HandleException);
        }

        private void GetCountryDataSuccess(IList<CountryInfo> countries)
        {
            _countries = countries;

            // Anchoring on the badge makes the popup open beside it. A new popup is built each
            // time the countries arrive.
            _popupMenu = new PopupMenu(Activity, _tvCountry);
            MenuInflater inflater = _popupMenu.MenuInflater;
            inflater.Inflate(Resource.Menu.country_menupopup, _popupMenu.Menu);
            _popupMenu.SetOnMenuItemClickListener(this);

            // Countries are added after the items from the menu resource. Menu.Add(title) gives
            // each one the default item id, so OnMenuItemClick sends them to its default branch.
            foreach (CountryInfo c in countries)
            {
                _popupMenu.Menu.Add(c.Name);
            }

            GetPublicHolidayData(countries.GetSelectedCountryItem().Code);
        }

        private void GetPublicHolidayData(string countryCode)
        {
            _tvCountry.Background = ContextCompat.GetDrawable(Activity, Resource.Drawable.flag_background);
            _tvCountry.SetOnClickListener(this);
            // The badge shows the first two characters of the code, so "ABC" shows "AB". A code
            // shorter than two characters makes Substring throw.
            _tvCountry.Text = countryCode.Substring(0, 2);

            PublicHolidays.GetPublicHolidays(DateTime.Today, countryCode, GetListPublicHolidaySuccess, HandleException);
        }

        /// <summary>
        /// The logout item does nothing here. Every other item is treated as a country. Returning
        /// true marks the click as handled.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_logout:
                    break;
                default:
                    OnCountrySelection(item);
                    break;
            }

            return true;
        }

        private void OnCountrySelection(IMenuItem item)
        {
            // The country is found by the menu item's ToString value. The index returned then
            // selects the code to load from _countries.
            int selectedIndex = _countries.GetSelectedCountryIndex(item.ToString());
            ShowProgressDialog("Loading data...");
            GetPublicHolidayData(_countries[selectedIndex].Code);
        }

        private void ShowPopupCountry()
        {
            // The ?. turns a tap into a no-op when no popup has been built.
            _popupMenu?.Show();
        }

        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.tvCountry:
                    ShowPopupCountry();
                    break;
            }
        }

        /// <summary>
        /// Shows the shared country badge again when the screen comes back after OnStop hid it.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            // The null check covers a start before GetCountryData has looked up the badge.
            if (_tvCountry != null)
            {
                _tvCountry.Visibility = ViewStates.Visible;
            }
        }

        public override void OnStop()
        {
            // The badge belongs to the activity, so it is hidden before leaving. Otherwise it
            // would stay on screen over other fragments.
            if (_tvCountry != null)
            {
                _tvCountry.Visibility = ViewStates.Gone;
            }
         

            base.OnStop();
        }
    }
}
