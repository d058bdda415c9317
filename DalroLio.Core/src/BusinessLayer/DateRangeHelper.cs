/*
 * Works out the date window a leave view opens on: by default from one month before now to two
 * months after, widened so that every pending leave request in the given data fits inside.
 * GetDateRangeDefaultDates asks both default helpers for display values, so both bounds start
 * non-null, then only ever moves the start earlier and the end later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.Summary;

namespace DalroLio.Core.BusinessLayer
{
    public class DateRangeHelper
    {
        /// <summary>
        /// Returns null unless forDisplay is true, so any caller that reads .Value on the result
        /// must pass true.
        /// </summary>
        public static DateTime? GetDefaultStartDate(bool forDisplay = false)
        {
            DateTime? defaultDate = null;

            if (forDisplay)
            {
                defaultDate = DateTime.Now.AddMonths(-1);
            }

            return defaultDate;
        }

        public static DateTime? GetDefaultEndDate(bool forDisplay = false)
        {
            DateTime? defaultDate = null;

            if (forDisplay)
            {
                defaultDate = DateTime.Now.AddMonths(2);
            }

            return defaultDate;
        }

        public static void GetDateRangeDefaultDates(IList<LeaveRequestData> leaveRequestDatas,
            out DateTime oStartDate, out DateTime oEndDate)
        {
            DateTime? startDate = GetDefaultStartDate(true);
            DateTime? endDate = GetDefaultEndDate(true);

            // Example: called mid-month, the start is that day one month back; a pending leave
            // beginning ten days before it moves the start back ten days, while a leave ending
            // inside the two-month window leaves the end alone.
            foreach (var leaveRequestData in leaveRequestDatas)
            {
                // Status must equal the enum name exactly, so requests with any other status never
                // widen the range.
                var unApproveLeaveRequests = leaveRequestData.LeaveRequests
                    .Where(n => n.Status.Equals(LeaveStatus.Pending.ToString())).ToList();

                // The Any check keeps Min and Max away from an empty list.
                if (unApproveLeaveRequests.Any())
                {
                    var minUnapprovedLeaveStartDate = unApproveLeaveRequests.Min(x => x.StartDate);
                    var maxUnapprovedLeaveEndDate = unApproveLeaveRequests.Max(x => x.EndDate);

                    if (minUnapprovedLeaveStartDate < startDate)
                    {
                        startDate = minUnapprovedLeaveStartDate;
                    }

                    if (maxUnapprovedLeaveEndDate > endDate)
                    {
                        endDate = maxUnapprovedLeaveEndDate;
                    }
                }
            }

            oStartDate = startDate.Value;
            oEndDate = endDate.Value;
        }
    }
}
