/*
 * Base adapter for an expandable list that records which groups are open and works out the pixel
 * height the whole list needs, so a host can size the list to its content. Header and child row
 * heights come in as dp and are converted to pixels once, in the constructor. Callers must report
 * each expand or collapse through UpdateGroupStatus, or CalculateHeightPixels will not count that
 * group's rows. Subclasses supply GroupCount and GetChildrenCount.
 */
using System;
using Android.App;
using Android.Widget;
using Java.Lang;
using Object = Java.Lang.Object;

namespace DalroLio.AndroidApp.Controls
{
	public abstract class DalroLioExpandableListAdapter : BaseExpandableListAdapter
	{
		protected readonly Activity _context;
		protected readonly int _dividerHeightPx;
		/// <summary>
		/// Keys 0 to groupCount-1 are seeded false. CalculateHeightPixels looks up every index
		/// below GroupCount, so GroupCount must not exceed the constructor's groupCount.
		/// </summary>
		readonly System.Collections.Generic.IDictionary<int, bool> _groupExpanded;
		private readonly int _headerHeightPx;
		private readonly int _childHeightPx;

		protected DalroLioExpandableListAdapter(Activity newContext, int groupCount, int dividerHeightPx, int headerHeightDp,
			int childRowHeightDp)
		{
			_context = newContext;
			_dividerHeightPx = dividerHeightPx;
			_groupExpanded = new System.Collections.Generic.Dictionary<int, bool>();
			for (int i = 0; i < groupCount; i++)
			{
				_groupExpanded[i] = false;
			}
			// ConvertDpToPixel reads display density through _context, so these two lines must
			// stay after _context is assigned.
			_headerHeightPx = ConvertDpToPixel(headerHeightDp);
			_childHeightPx = ConvertDpToPixel(childRowHeightDp);
		}


		public void UpdateGroupStatus(int groupPosition, bool isExpanded)
		{
			_groupExpanded[groupPosition] = isExpanded;
		}

		public int CalculateHeightPixels()
		{
			// Example: 3 groups, 48 px headers and 2 px dividers, with only group 0 open holding 4
			// rows of 40 px, gives 144 + 4 + 160 + 10 = 318 px.
			var totalHeightPx = _headerHeightPx * GroupCount;
			if (GroupCount > 1)
			{
				totalHeightPx += _dividerHeightPx * (GroupCount - 1);
			}
			for (int i = 0; i < GroupCount; i++)
			{
				//Only add children heights for expanded groups
				if (_groupExpanded[i])
				{
					var rowCountInGroup = GetChildrenCount(i);
					totalHeightPx += rowCountInGroup * _childHeightPx;
					//Add padding for every group but also for the bottom
					totalHeightPx += _dividerHeightPx * (rowCountInGroup + 1);
				}
			}
			return totalHeightPx;
		}

		private int ConvertDpToPixel(int dps)
		{
			var scale = _context.Resources.DisplayMetrics.Density;
			// Adding 0.5 before truncating rounds to the nearest pixel: 10 dp at density 2.625
			// gives 26.25 + 0.5 = 26.75, which becomes 26 px.
			var pixels = (int)(dps * scale + 0.5f);
			return pixels;
		}

		public override long GetChildId(int groupPosition, int childPosition)
		{
			return childPosition;
		}

		public override Object GetGroup(int groupPosition)
		{
			return null;
		}

		public override long GetGroupId(int groupPosition)
		{
			return groupPosition;
		}

		public override bool IsChildSelectable(int groupPosition, int childPosition)
		{
			return false;
		}

		public override bool HasStableIds => true;
	}
}
