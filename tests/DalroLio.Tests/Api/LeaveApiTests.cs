/*
 * Exercises the leave endpoints against ApiServer. The tests request leave and see it listed and
 * taken from the projected balance. They approve or re-date a reportee's request, hand approvals
 * to a proxy and read public holidays. Each test signs in through the server and calls the Leave,
 * AssignProxy and PublicHolidays clients through Call. Where a response alone cannot prove the
 * effect, the test reads the server's State directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DalroLio.Core.BusinessLayer.Model.AssignProxy;
using DalroLio.Core.BusinessLayer.Model.LeaveBalance;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.Summary;
using DalroLio.Core.ServiceAccessLayer.API;
using Xunit;
using static DalroLio.Tests.Api.ApiServer;

namespace DalroLio.Tests.Api
{
    public class LeaveApiTests : IDisposable
    {
        private readonly ApiServer _server = new ApiServer();

        public void Dispose() => _server.Dispose();

        /// <summary>
        /// Expects exactly one AccruedLeave entry for the one leave type and date asked for.
        /// </summary>
        private static decimal ProjectedBalance(DateTime date, int leaveTypeId) =>
            Call<IList<AccruedLeave>>((ok, error) => Leave.GetProjectedLeaveBalance(date, leaveTypeId, ok, error)).Single().LeaveBalance;

        /// <summary>Approves the employee's one pending request as the approval list does; gives the request sent.</summary>
        private static DalroLioLeaveRequest ApprovePending(LeaveRequestData employee)
        {
            // Single throws unless the employee has exactly one pending request.
            var approval = DalroLioLeaveRequest.Create(employee.LeaveRequests.Single(r => r.Status == LeaveStatus.Pending.ToString()), employee);
            approval.Status = LeaveStatus.Approved.ToString();
            Call<string>((ok, error) => Leave.ApproveLeaveRequests(new List<DalroLioLeaveRequest> { approval }, ok, error));
            return approval;
        }

        [Fact]
        public void RequestLeave_IsListedAndTakenFromTheProjectedBalance()
        {
            _server.SignIn("alice");
            var annual = Call<IList<LeaveTypeSummary>>((ok, error) => Leave.GetAvailableLeaveTypes(ok, error)).Single(t => t.Name == "Annual Leave");
            // Subtracting DayOfWeek (Sunday is 0) gives this week's Sunday, and 71 days on is a
            // Monday ten weeks later; on a Wednesday that is Today plus 68. The two-day request
            // then runs Monday to Tuesday.
            var start = DateTime.Today.AddDays(71 - (int)DateTime.Today.DayOfWeek);
            // The balance is read at the request's end date, to compare with the same reading
            // after saving.
            var before = ProjectedBalance(start.AddDays(1), annual.LeaveTypeId);
            var request = DalroLioLeaveRequest.NewLeaveRequest(annual);
            (request.StartDate, request.EndDate, request.AmountTaken, request.LeaveDays, request.Unit) = (start, start.AddDays(1), 16, 2, "Hours");

            var saved = Call<DalroLioLeaveRequest>((ok, error) => Leave.SaveNewLeaveRequest(request, ok, error));
            // The dates go out with slashes whatever the device's date separator.
            var culture = CultureInfo.CurrentCulture;
            var dotted = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            dotted.DateTimeFormat.DateSeparator = ".";
            // The culture is swapped only around the listing call and restored in finally, so a
            // failure cannot leave later code with the dotted separator.
            CultureInfo.CurrentCulture = dotted;
            IList<LeaveRequestData> mine;
            try { mine = Call<IList<LeaveRequestData>>((ok, error) => Leave.GetMyLeaveRequests(ok, error, start, start.AddDays(1))); }
            finally { CultureInfo.CurrentCulture = culture; }
            // The date range leaves one employee group, in which the saved request is found by the
            // id the save returned.
            var listed = mine.Single().LeaveRequests.Single(r => r.Id == saved.Id);

            Assert.Equal(LeaveStatus.Pending.ToString(), listed.Status);
            Assert.Equal(16, listed.AmountTaken);
            // The balance falls by 16 divided by the type's AnnualLeaveTimePerWeek; with 40 that
            // is 0.4. A pending request already counts against the projection.
            Assert.Equal(before - 16 / annual.AnnualLeaveTimePerWeek, ProjectedBalance(start.AddDays(1), annual.LeaveTypeId));
        }

        [Fact]
        public void ApproveReporteeLeave_ChangesItsStatus()
        {
            _server.SignIn("mere");
            // Fetched afresh on each call, so the second call reads the status the server stored
            // after approving.
            LeaveRequestData Bob() => Call<IList<LeaveRequestData>>((ok, error) => Leave.GetReporteeLeaveRequests(ok, error)).Single(d => d.EmployeeName == "Bob Smith");

            var approval = ApprovePending(Bob());

            Assert.Equal(LeaveStatus.Approved.ToString(), Bob().LeaveRequests.Single(r => r.Id == approval.Id).Status);
        }

        [Fact]
        public void ApproveReporteeLeave_WithNewDates_StoresTheDatesWithTheStatus()
        {
            _server.SignIn("mere");
            var bob = Call<IList<LeaveRequestData>>((ok, error) => Leave.GetReporteeLeaveRequests(ok, error)).Single(d => d.EmployeeName == "Bob Smith");
            var request = DalroLioLeaveRequest.Create(bob.LeaveRequests.Single(r => r.Status == LeaveStatus.Pending.ToString()), bob);
            (request.EndDate, request.AmountTaken, request.Status) = (request.EndDate.AddDays(1), request.AmountTaken + 7.5m, LeaveStatus.Approved.ToString());

            Call<string>((ok, error) => Leave.UpdateLeaveRequest(request, ok, error));

            // Read from the server's store, and the end date is compared as request.EndDate.Date,
            // so the stored value must carry no time of day.
            var stored = _server.State.LeaveRequests.Single(r => r.Id == request.Id);
            Assert.Equal((request.EndDate.Date, request.AmountTaken, "Approved"), (stored.EndDate, stored.AmountTaken, stored.Status));
        }

        [Fact]
        public void AssignProxy_LetsTheProxyApproveTheReportees()
        {
            _server.SignIn("mere");
            // Candidates offered for a proxy covering the coming seven days.
            var candidates = Call<IList<EmployeeAssignProxy>>((ok, error) => AssignProxy.GetListAssignProxy(0, DateTime.Today, DateTime.Today.AddDays(7), ok, error));
            var dana = candidates.Single(p => p.ToString() == "Dana Lee");

            Call<string>((ok, error) => AssignProxy.CallAssignProxy(new AssignProxyModel(DateTime.Today, DateTime.Today.AddDays(7), dana.PersonId), ok, error));
            // Signing in again switches the client's session, so the reportee list that follows is
            // the proxy's view.
            _server.SignIn("dana");
            var groups = Call<IList<LeaveRequestData>>((ok, error) => Leave.GetReporteeLeaveRequests(ok, error));
            var approval = ApprovePending(groups.Single(g => g.EmployeeName == "Bob Smith"));

            Assert.Equal(new[] { "Alice Brown", "Bob Smith" }, groups.Select(g => g.EmployeeName).OrderBy(n => n));
            Assert.All(groups, g => Assert.True(g.IsProxyReportee));
            Assert.Equal("Approved", _server.State.LeaveRequests.Single(r => r.Id == approval.Id).Status);
        }

        [Fact]
        public void PublicHolidays_OfTheDefaultCountry_CoverLastToNextYear()
        {
            _server.SignIn("alice");
            var country = Call<IList<CountryInfo>>((ok, error) => PublicHolidays.GetCountries(ok, error)).Single(c => c.Default);

            var holidays = Call<IList<PublicHolidayInfo>>((ok, error) => PublicHolidays.GetPublicHolidays(DateTime.Today, country.Code, ok, error));
            var christmas = holidays.Where(h => h.Name == "Christmas Day").Select(h => DateTime.Parse(h.AtDate)).ToList();

            Assert.Equal("New Zealand", country.Name);
            // Assert.Equal compares in order, so there must be one Christmas entry per year, last
            // year to next year, in that order.
            Assert.Equal(new[] { -1, 0, 1 }.Select(y => DateTime.Today.Year + y), christmas.Select(d => d.Year));
            // Each date falls on or after the 25th and on a weekday, so a Christmas on a weekend
            // must appear on a later weekday.
            Assert.All(christmas, d => Assert.True(d.Day >= 25 && d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday));
        }
    }
}
