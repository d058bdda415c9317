/*
 * Renders each drawer entry as a text row with its icon on the left. For the Notifications row it
 * also shows a badge count read from shared preferences. The badge is hidden when the count is
 * zero or when the notifications screen is the fragment currently tagged in HomeActivity.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Android.Graphics.Drawables;
using DalroLio.AndroidApp.Helper;
using AndroidX.Fragment.App;
using DalroLio.AndroidApp.Fragments;

namespace DalroLio.AndroidApp.Controls
{
    public class DalroLioMenuAdapter : ArrayAdapter<NavigationDrawerItem>
    {
        readonly BaseActivity _context;
        readonly List<NavigationDrawerItem> _values;
        /// <summary>
        /// Holds the badge view of the most recently built Notifications row and is overwritten
        /// each time that row is rendered.
        /// </summary>
        TextView _notificationCountTextView;

        public DalroLioMenuAdapter(BaseActivity context, List<NavigationDrawerItem> values) : base(context, Resource.Layout.drawer_menu_item, values)
        {
            _context = context;
            _values = values;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var inflater = (LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService);
            // The parent is passed only for layout parameters, and attachToRoot is false because
            // the list view adds the returned row itself.
            var menuItemView = inflater.Inflate(Resource.Layout.drawer_menu_item, parent, false);
            var textView = menuItemView.FindViewById<TextView>(Resource.Id.drawer_item_textview);
            if (textView != null)
            {
                textView.Text = _values[position].DrawerItemName;
                textView.SetCompoundDrawablesWithIntrinsicBounds(ContextCompat.GetDrawable(_context, _values[position].DrawerIconResource), null, null, null);
            }
            // The row is identified by its displayed label, matched exactly against the
            // DalroLioMenu constant.
            if (textView.Text == DalroLioMenu.Notifications)
            {
                _notificationCountTextView = menuItemView.FindViewById<TextView>(Resource.Id.notificationCountTextView);

                // When the preference key is missing the count reads as 0, which hides the badge.
                var badgeCount = SharedPreferencesHelper.ReadIntValue(_context, "SharePrefNotificationBadgeNumber", 0);
                var isNotificationFragmentOpen = _context.SupportFragmentManager.FindFragmentByTag(HomeActivity.CurrentFragmentTag) is NotificationsFragment;
                // Hidden when the count is zero or the current fragment is a
                // NotificationsFragment; otherwise the number is written into the badge and shown.
                if (badgeCount == 0 | isNotificationFragmentOpen)
                {
                    _notificationCountTextView.Visibility = ViewStates.Gone;
                }
                else if (!isNotificationFragmentOpen)
                {
                    _notificationCountTextView.Text = badgeCount.ToString();
                    _notificationCountTextView.Visibility = ViewStates.Visible;
                }
            }
            return menuItemView;
        }
    }
}
