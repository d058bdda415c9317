/*
 * Checks the leave helpers. DateRangeHelper.GetDateRangeDefaultDates widens a default window, one
 * month back to two months ahead, only to cover pending requests.
 * GetProjectedBalanceReducedByLeaveTaken picks which amount to subtract by the request's unit.
 */
using System;
using System.Collections.Generic;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.Summary;
using Xunit;

namespace DalroLio.Tests.Core
{
    public class LeaveTests
    {
        private static LeaveRequestInfo Request(LeaveStatus status, DateTime start, DateTime end)
        {
            // The status is stored as the enum member's name, as the helper reads it.
            return new LeaveRequestInfo { Status = status.ToString(), StartDate = start, EndDate = end };
        }

        [Fact]
        public void GetDateRangeDefaultDates_WidensToCoverPendingRequests()
        {
            var today = DateTime.Today;
            var data = new List<LeaveRequestData>
            {
                new LeaveRequestData { LeaveRequests = new List<LeaveRequestInfo> { Request(LeaveStatus.Pending, today.AddMonths(-3), today.AddMonths(-3).AddDays(1)) } },
                new LeaveRequestData { LeaveRequests = new List<LeaveRequestInfo> { Request(LeaveStatus.Pending, today.AddMonths(3), today.AddMonths(4)) } }
            };

            // The pending request that starts three months back moves the start to its start date,
            // and the one that ends four months ahead moves the end to its end date.
            DateRangeHelper.GetDateRangeDefaultDates(data, out var start, out var end);

            Assert.Equal(today.AddMonths(-3), start);
            Assert.Equal(today.AddMonths(4), end);
        }

        [Fact]
        public void GetDateRangeDefaultDates_KeepsDefaultWindowForApprovedOrInsideRequests()
        {
            var today = DateTime.Today;
            var data = new List<LeaveRequestData>
            {
                new LeaveRequestData { LeaveRequests = new List<LeaveRequestInfo>
                {
                    Request(LeaveStatus.Approved, today.AddMonths(-6), today.AddMonths(6)),
                    Request(LeaveStatus.Pending, today, today.AddDays(2))
                } }
            };

            // An approved request never widens the window, even one spanning twelve months, and a
            // pending request already inside the window changes nothing.
            DateRangeHelper.GetDateRangeDefaultDates(data, out var start, out var end);

            Assert.Equal(today.AddMonths(-1), start.Date);
            Assert.Equal(today.AddMonths(2), end.Date);
            // The call leaves GetDefaultStartDate returning null.
            Assert.Null(DateRangeHelper.GetDefaultStartDate());
        }

        // Day-based leave whose day count differs from the amount subtracts days; other units the amount.
        [Theory]
        [InlineData("Days", 7)]
        [InlineData("Hours", -14)]
        public void GetProjectedBalanceReducedByLeaveTaken_SubtractsTheLeaveTaken(string unit, decimal expected)
        {
            // For Days the three leave days are subtracted, 10 - 3 = 7; for Hours the amount taken
            // is subtracted, 10 - 24 = -14.
            var request = new LeaveRequestInfo { Unit = unit, ProjectedLeaveBalance = 10, LeaveDays = 3, AmountTaken = 24 };

            Assert.Equal(expected, request.GetProjectedBalanceReducedByLeaveTaken());
        }
    }
}
