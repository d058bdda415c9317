/*
 * Pager adapter for the landing screen that tells its host about page changes. It passes the
 * previous and new positions to one callback and tells another whether the indicator background
 * should switch, which is true for summary pages. On a HomeActivity it also sets the action bar
 * title from the selected fragment, and it refreshes LeaveSummaryFragment whenever that page is
 * selected.
 */
using System;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using DalroLio.AndroidApp.Fragments;
using DalroLio.AndroidApp.Helper;
using Android.OS;

namespace DalroLio.AndroidApp.Controls
{
	public class LandingFragmentPagerAdapter : DalroLioFragmentPagerAdapter
	{
		readonly Action<int, int> _updateSelectedPageAction;
		readonly Action<bool> _updateIndicatorContainerBackground;

		public LandingFragmentPagerAdapter(FragmentManager fragmentManager, ViewPager viewPager,
			Action<int, int> updateSelectedPageAction, Action<bool> updateIndicatorContainerBackground, BaseActivity activity)
			: base(fragmentManager, viewPager, activity)
		{
			_updateSelectedPageAction = updateSelectedPageAction;
			_updateIndicatorContainerBackground = updateIndicatorContainerBackground;
		}

		public override void SetCurrentItem(int position)
		{
			if (position >= Count)
				return;

			if (_viewPager != null)
				_viewPager.CurrentItem = position;

			_previousPagerPos = position;
			// Only position 0 runs the selection logic directly here. Because _previousPagerPos
			// was already set, the callback receives (0, 0).
			if (position == 0)
				OnPageSelected(position);
		}

		public override void OnPageSelected(int position)
		{
			// Acts only once GetItem has cached fragments, and only for positions below the cache
			// count.
			if (_registeredFragments.Count > 0 && position <= _registeredFragments.Count - 1)
			{
				BaseFragment currentFragment = _registeredFragments[position] as BaseFragment;
				HomeActivity homeActivity = _activity as HomeActivity;
				if (currentFragment != null && homeActivity != null)
				{
					if (currentFragment is SummaryFragment || currentFragment is LeaveSummaryFragment)
					{
						_updateIndicatorContainerBackground(true);
					}
					else
					{
						_updateIndicatorContainerBackground(false);
					}

					if (currentFragment is LeaveSummaryFragment)
						currentFragment.Update();
					homeActivity.UpdateActionBarTitle(currentFragment.Title);

				}
			}

			if (_updateSelectedPageAction != null)
			{
				// Invoked before _previousPagerPos is overwritten, so the callback gets both the
				// old and the new position.
				_updateSelectedPageAction.Invoke(_previousPagerPos, position);
			}
			_previousPagerPos = position;
		}
	}
}
