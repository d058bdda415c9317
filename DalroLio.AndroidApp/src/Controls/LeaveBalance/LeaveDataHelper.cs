using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.LeaveBalance;
using System.Collections.Generic;
using System.Linq;

namespace DalroLio.AndroidApp.Controls.LeaveBalance
{
    /// <summary>
    /// Provides properties and getters for the Expandable list view used on the leave balance page
    /// </summary>
    public class LeaveDataHelper
    {
        /// <summary>
        /// The list that makes up the children of the leave summary tree.
        /// </summary>
        private readonly List<LeaveTypeSummary> _leaveTypeList;

        /// <summary>
        /// The leave summary to be used as the header annual leave type.
        /// </summary>
        private readonly LeaveTypeSummary _headerLeaveType;

        /// <summary>
        /// The header leave type defaults to id 1 unless a positive headerLeaveTypeId is passed.
        /// Zero or a negative id keeps 1.
        /// </summary>
        private readonly int _annualLeaveId = 1;

        /// <summary>
        /// Constructs a leaveDataHelper object used to reference leave summary by group and position.
        /// </summary>
        public LeaveDataHelper(IList<LeaveTypeSummary> newList, int headerLeaveTypeId)
        {
            _leaveTypeList = new List<LeaveTypeSummary>();
            if (headerLeaveTypeId > 0)
            {
                _annualLeaveId = headerLeaveTypeId;
            }
            // If more than one entry has the header id, the first one becomes the header and all
            // of them are left out of the children.
            _headerLeaveType = newList.FirstOrDefault(x => x.LeaveTypeId == _annualLeaveId);

            //adds all items to _leaveTypeList if the header was selected remove the header.
            if (_headerLeaveType != null)
            {
                foreach (var leaveType in newList)
                {
                    if (leaveType.LeaveTypeId != _annualLeaveId)
                    {
                        _leaveTypeList.Add(leaveType);
                    }
                }
            }
            else
            {
                // If no entry matches the header id, every entry becomes a child and the group
                // name falls back to "LEAVE BALANCES".
                _leaveTypeList = new List<LeaveTypeSummary>(newList);
            }
        }

        /// <summary>
        /// Returns how many items are in the group.
        /// </summary>
        public int GetGroupCount()
        {
            // There is always exactly one group; groupPosition is ignored by all the getters.
            return 1;
        }

        /// <summary>
        /// Gets the name of the leave balance at a given position and child
        /// </summary>
        /// <returns>The leave balance's name.</returns>
        public string GetChildName(int groupPosition, int childPosition)
        {
            // An out-of-range childPosition returns an empty string instead of throwing. A
            // negative one still throws.
            if (_leaveTypeList.Count > childPosition)
            {
                return _leaveTypeList[childPosition].Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets how many children a specific group has.
        /// </summary>
        public int GetChildrenCount(int groupPosition)
        {
            return _leaveTypeList.Count;
        }

        /// <summary>
        /// returns the combined leave balance for a specific child item at a position.
        /// </summary>
        public string GetChildBalanceText(int groupPosition, int childPosition)
        {
            if (_leaveTypeList.Count > childPosition)
            {
                var leaveSummary = _leaveTypeList[childPosition];
                return ToBalanceText(leaveSummary);
            }
            return string.Empty;
        }

        /// <summary>
        /// returns the group balance if the header is available, or an empty string if not available.
        /// </summary>
        public string GetGroupBalanceText(int position)
        {
            if (_headerLeaveType != null)
            {
                return ToBalanceText(_headerLeaveType);
            }
            return string.Empty;
        }

        /// <summary>
        /// returns the group name if the header is available, or a generic title if not available.
        /// </summary>
        public string GetGroupName(int position)
        {
            return _headerLeaveType?.Name ?? "LEAVE BALANCES";
        }

        /// <summary>
        /// Gets the display text of the leave balance.
        /// </summary>
        /// <param name="data">Data is assumed to be a leave balance.</param>
        private string ToBalanceText(LeaveTypeSummary data)
        {
            return data.GetBalanceDisplayText(false);
        }

        /// <summary>
        /// Returns a boolean based on whether or not if there is a collapsible header
        /// </summary>
        public bool HasHeaderLeaveType()
        {
            return _headerLeaveType != null;
        }
    }
}
