/*
 * Drives an expandable list of leave requests grouped by position. Group rows are blank views, and
 * each child row shows one request. The user's own leave uses one layout. Leave to act on uses
 * another, which shows the employee name, a negative-balance warning, an attachment icon and, on
 * the pending status, a checkbox. Checkbox states live in a dictionary keyed by group position and
 * request, so they survive row recycling and can be read back through GetSelectedLeaveRequests.
 * Each toggle raises CheckBoxChanged, and clicking a row opens the request through HomeActivity.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Core.Content.Resources;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using DalroLio.Core.BusinessLayer.Model.Summary;
using System.Linq;
using AlertDialog = Android.App.AlertDialog;
using Activity = Android.App.Activity;
using LeaveRequestInfo = DalroLio.Core.BusinessLayer.Model.LeaveRequest.LeaveRequestInfo;
using LeaveStatus = DalroLio.Core.BusinessLayer.Model.LeaveRequest.LeaveStatus;
using JavaObjectWrapper = DalroLio.AndroidApp.Helper.JavaObjectWrapper;
using DalroLioLeaveRequest = DalroLio.Core.BusinessLayer.Model.LeaveRequest.DalroLioLeaveRequest;
using Android.Content;
using Android.Content.Res;
using DalroLio.Core.BusinessLayer;

namespace DalroLio.AndroidApp.Controls.LeaveRequest
{
    public class LeaveRequestBaseAdapter : BaseExpandableListAdapter
    {
        /// <summary>
        /// Receives true when every stored checkbox state is false.
        /// </summary>
        public delegate void UpdateOnCheckBoxChange(bool allUnchecked);

        public event UpdateOnCheckBoxChange CheckBoxChanged;

        /// <summary>
        /// Looked up by groupPosition, and GroupCount is the number of keys, so the keys must run
        /// from 0 to GroupCount - 1.
        /// </summary>
        private readonly Dictionary<int, LeaveRequestData> _leaveRequestData;
        /// <summary>
        /// Checked state per pair of group position and request. An entry is added on its first
        /// toggle and never removed, so an unticked row stays as a false entry.
        /// </summary>
        private readonly IDictionary<KeyValuePair<int, LeaveRequestInfo>, bool> _leaveRequestsByChecked;
        private readonly bool _isMyLeave;
        private readonly string _leaveRequestStatus;
        private readonly Activity _context;

        public LeaveRequestBaseAdapter(
            Activity context, Dictionary<int, LeaveRequestData> leaveRequestData, bool isMyLeave, string leaveRequestStatus)
        {
            _leaveRequestData = leaveRequestData;
            _leaveRequestsByChecked = new Dictionary<KeyValuePair<int, LeaveRequestInfo>, bool>();
            _isMyLeave = isMyLeave;
            _leaveRequestStatus = leaveRequestStatus;
            _context = context;
        }

        public void UpdateFragmentForLeaveRequest(DalroLioLeaveRequest leaveRequest, bool isMyLeave)
        {
            // Only a HomeActivity host opens the request; with any other activity the call does
            // nothing.
            if (_context is HomeActivity homeActivity)
            {
                homeActivity.ShowLeaveRequestFragment(leaveRequest, isMyLeave, false);
            }
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            // A child position beyond the group's request count gets a blank view instead of an
            // index error.
            if (GetChildrenCount(groupPosition) - 1 < childPosition)
            {
                return new View(_context);
            }
            var leaveRequestInfo = _leaveRequestData[groupPosition].LeaveRequests[childPosition];
            var view = convertView;
            LeaveRequestViewHolder viewHolder = null;
            // A recycled view is reused only if its Tag holds a view holder; otherwise a new row
            // is inflated and wired.
            if (view != null) viewHolder = view.Tag as LeaveRequestViewHolder;

            if (viewHolder == null)
            {
                view = _context.LayoutInflater.Inflate(_isMyLeave
                    ? Resource.Layout.leave_request_my_leave_list_item
                    : Resource.Layout.leave_request_actions_list_item, null);

                // The click handlers below capture this holder, not the positions. They read
                // GroupPosition and ChildObject from the latest bind, which is why they are
                // attached only once per inflated view.
                viewHolder = new LeaveRequestViewHolder
                {
                    LeaveRequestLineLayout = view.FindViewById<LinearLayout>(Resource.Id.leaveRequestLineLayout),
                    CheckBox = view.FindViewById<CheckBox>(Resource.Id.leaveRequestStatus),
                    LeaveRequestDate = view.FindViewById<TextView>(Resource.Id.leaveRequestDate),
                    LeaveRequestLeaveType = view.FindViewById<TextView>(Resource.Id.leaveRequestLeaveType),
                    LeaveRequestEmployeeName = view.FindViewById<TextView>(Resource.Id.leaveRequestEmployeeName),
                    LeaveRequestLeaveAmount = view.FindViewById<TextView>(Resource.Id.leaveRequestLeaveAmount),
                    NegativeWarning = view.FindViewById<ImageView>(Resource.Id.negativeWarning),
                    Attachment = view.FindViewById<ImageView>(Resource.Id.attachmentImage),
                    ViewSelectApproveLeave = view.FindViewById<View>(Resource.Id.viewSelectApproveLeave)
                };

                //open leave item when the user clicks on list row
                viewHolder.LeaveRequestLineLayout.Click += (sender, args) => OnChildClick(viewHolder);

                if (_isMyLeave)
                {
                    Drawable img = ResourcesCompat.GetDrawable(_context.Resources, Resource.Drawable.gala_top_status, null);
                    //decides how the text is presented on the right side of item of the list
                    viewHolder.LeaveRequestLeaveAmount.SetCompoundDrawablesWithIntrinsicBounds(null, null, img, null);
                    //makes leaveTypetext bold
                    viewHolder.LeaveRequestLeaveType.SetTypeface(null, TypefaceStyle.Bold);
                }
                else
                {
                    viewHolder.LeaveRequestEmployeeName.SetTypeface(null, TypefaceStyle.Bold);
                    // Only the pending status gets toggleable checkboxes. On other statuses the
                    // checkbox takes no focus or clicks, and the selection area is disabled.
                    if (_leaveRequestStatus.Equals(LeaveStatus.Pending.ToString()))
                    {
                        viewHolder.CheckBox.Visibility = ViewStates.Visible;
                        // Flips the checkbox, stores the new state under the row's current group
                        // and request, then tells listeners whether nothing is left checked.
                        viewHolder.ViewSelectApproveLeave.Click += (sender, e) =>
                        {
                            viewHolder.CheckBox.Checked = !viewHolder.CheckBox.Checked;
                            _leaveRequestsByChecked[new KeyValuePair<int, LeaveRequestInfo>(viewHolder.GroupPosition, viewHolder.ChildObject)] = viewHolder.CheckBox.Checked;
                            var allUnChecked = _leaveRequestsByChecked.All(x => !x.Value);

                            CheckBoxChanged?.Invoke(allUnChecked);
                        };
                    }
                    else
                    {
                        viewHolder.CheckBox.Focusable = false;
                        viewHolder.CheckBox.Clickable = false;
                        viewHolder.ViewSelectApproveLeave.Enabled = false;
                    }
                    // Set here only for the first bind; the bind code below sets it again on every
                    // bind, because a recycled row may show a different request.
                    if (leaveRequestInfo.HasProjectedLeaveBalance && (leaveRequestInfo.GetProjectedBalanceReducedByLeaveTaken() < 0))
                    {
                        viewHolder.NegativeWarning.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        viewHolder.NegativeWarning.Visibility = ViewStates.Gone;
                    }
                    if (leaveRequestInfo.HasLeaveDocument)
                    {
                        viewHolder.Attachment.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        viewHolder.Attachment.Visibility = ViewStates.Gone;
                    }
                }
                // Keeping the holder on the view lets later binds skip inflation and handler
                // wiring.
                view.Tag = viewHolder;
            }

            viewHolder.LeaveRequestDate.Text = leaveRequestInfo.GetLeaveDateDisplayText();
            viewHolder.LeaveRequestLeaveType.Text = leaveRequestInfo.LeaveTypeSummary.Name;
            viewHolder.LeaveRequestLeaveAmount.Text = leaveRequestInfo.GetLeaveAmountDisplayText();
            viewHolder.GroupPosition = groupPosition;
            viewHolder.ChildObject = leaveRequestInfo;
            viewHolder.LeaveRequestLineLayout.Tag = new JavaObjectWrapper(leaveRequestInfo);
            // Refreshed on every bind for both layouts, so a recycled row does not keep the
            // previous request's icon.
            viewHolder.Attachment.Visibility = leaveRequestInfo.HasLeaveDocument ? ViewStates.Visible : ViewStates.Gone;

            if (!_isMyLeave)
            {
                viewHolder.LeaveRequestEmployeeName.Text = _leaveRequestData[groupPosition].EmployeeName;
                viewHolder.NegativeWarning.Visibility = leaveRequestInfo.HasProjectedLeaveBalance && (leaveRequestInfo.GetProjectedBalanceReducedByLeaveTaken() < 0)
                    ? ViewStates.Visible
                    : ViewStates.Gone;
                // Restores the stored state, defaulting to unchecked, so a recycled checkbox does
                // not carry over another request's tick.
                if (_leaveRequestStatus.Equals(LeaveStatus.Pending.ToString()))
                {
                    var pairInfo = new KeyValuePair<int, LeaveRequestInfo>(viewHolder.GroupPosition, viewHolder.ChildObject);
                    viewHolder.CheckBox.Checked = _leaveRequestsByChecked.ContainsKey(pairInfo) && _leaveRequestsByChecked[pairInfo];
                }
            }

            return view;
        }

        /// <summary>
        /// Pairs the row's latest bound request with its group's data to build the request that is
        /// opened.
        /// </summary>
        public void OnChildClick(LeaveRequestViewHolder selectedRow)
        {
            var dalroLioLeaveRequest = DalroLioLeaveRequest.Create(selectedRow.ChildObject, _leaveRequestData[selectedRow.GroupPosition]);
            UpdateFragmentForLeaveRequest(dalroLioLeaveRequest, _isMyLeave);
        }

        public IList<KeyValuePair<int, LeaveRequestInfo>> GetSelectedLeaveRequests()
        {
            // Only pairs currently true; entries toggled off stay in the dictionary but are
            // filtered out here.
            return _leaveRequestsByChecked.Where(x => x.Value).Select(x => x.Key).ToList();
        }
        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return new JavaObjectWrapper(_leaveRequestData[groupPosition].LeaveRequests[childPosition]);
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Child ids are positions within their group, so the same id appears in different
            // groups.
            return childPosition;
        }
        public override int GetChildrenCount(int groupPosition)
        {
            return _leaveRequestData[groupPosition].LeaveRequests.Count;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return null;
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        /// <summary>
        /// Each group gets a new empty view, so only the child rows show content.
        /// </summary>
        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            return new View(_context);
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        public override bool AreAllItemsEnabled()
        {
            return true;
        }

        public override int GroupCount => _leaveRequestData.Keys.Count;

        public override bool HasStableIds => true;
    }
}
