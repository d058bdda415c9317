/*
 * Pager adapter that builds its page list from fragment types and their arguments, then attaches
 * itself to a ViewPager as both adapter and page-change listener. Call AddNewPage for every page
 * before SetupViewPager, because the offscreen limit is taken from the page count at that moment.
 * GetItem creates each fragment by Java class name with its arguments packed into a Bundle and
 * caches it per position, so subclasses can reach live fragments. _previousPagerPos tracks the
 * current page through both SetCurrentItem and OnPageSelected.
 */
using System.Collections.Generic;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using DalroLio.AndroidApp.Helper;
using DalroLio.AndroidApp.Fragments;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace DalroLio.AndroidApp.Controls
{
	public class DalroLioFragmentPagerAdapter : FragmentPagerAdapter, ViewPager.IOnPageChangeListener
	{
		protected readonly IList<PagerFragmentModel> _pages;
		protected readonly ViewPager _viewPager;
		protected int _previousPagerPos;
		protected readonly BaseActivity _activity;
		protected Dictionary<int, Fragment> _registeredFragments = new Dictionary<int, Fragment>();

		public DalroLioFragmentPagerAdapter(FragmentManager fragmentManager, AndroidX.ViewPager.Widget.ViewPager viewPager, BaseActivity activity)
			: base(fragmentManager)
		{
			_viewPager = viewPager;
			_activity = activity;
			_pages = new List<PagerFragmentModel>();
		}

		public void SetupViewPager()
		{
			if (_viewPager != null)
			{
				// Keeps every page except the visible one alive offscreen, so with 4 pages the
				// limit is 3.
				_viewPager.OffscreenPageLimit = _pages.Count-1;
				_viewPager.Adapter = this;
				_viewPager.AddOnPageChangeListener(this);
			}
		}

		public void AddNewPage<T>(params FragmentArgument[] argumentsToPass) where T : BaseFragment
		{
			// Stores the Java class name, which GetItem later passes to Fragment.Instantiate.
			_pages.Add(new PagerFragmentModel(Java.Lang.Class.FromType(typeof(T)).Name, argumentsToPass));
		}

		public override Fragment GetItem(int position)
		{
			// Each position is instantiated only once, so its arguments are read only on first
			// request.
			if (!_registeredFragments.ContainsKey(position))
			{
				var bundle = new Bundle();
				foreach (var input in _pages[position].FragmentArguments)
				{
					bundle.PutValue(input);
				}

				var fragment = Fragment.Instantiate(_activity, _pages[position].Name, bundle);
				_registeredFragments[position] = fragment;
				return fragment;
			}
			return _registeredFragments[position];
			
		}
		public override int Count
		{
			get
			{
				if (_pages == null)
				{
					return 0;
				}
				else
				{
					return _pages.Count;
				}
			}
		}
		public virtual void SetCurrentItem(int position)
		{
			// Positions at or beyond the page count are ignored and leave the tracked position
			// unchanged.
			if (position >= Count)
				return;

			if (_viewPager != null)
				_viewPager.CurrentItem = position;

			_previousPagerPos = position;
		}

		public int CurrentPosition { get { return _previousPagerPos; } }
		public virtual void OnPageScrollStateChanged(int state) { }
		public virtual void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }
		public virtual void OnPageSelected(int position) { _previousPagerPos = position; }
	}
}
