/*
 * Drives the leave screens on a simulated phone and checks both what the screens show and what the
 * server state holds afterwards. Expected texts are built from the same server state the device
 * reads. Request fetches a seeded request, Dates and AnnualRow format it the way list rows print
 * it, and Hours and Balance give the figures the forms should show. Because Request returns the
 * server's own object, a test can read the values the device sent after it saves. Open and
 * PickDate bundle taps the tests repeat, and Picture writes a small image file for the gallery to
 * hand over.
 */
using System;
using System.IO;
using System.Linq;
using DalroLio.Server;
using Xunit;

namespace DalroLio.Tests.Device
{
    /// <summary>
    /// Leave jobs (home leave page, balances, public holidays, my leave, requests, photos, proxies,
    /// approval, sharing) as a user does them on the device, against the server replacement; each
    /// test boots a fresh device with an empty data folder.
    /// </summary>
    public class LeaveOnDeviceTests : DeviceTest
    {
        /// <summary>Opens a drawer item; a leave list on its Pending tab (the app reopens the tab last shown).</summary>
        private new void Open(string drawerItem)
        {
            // Every item whose name ends in LEAVE gets the extra Pending tap, including APPROVE
            // LEAVE, so list assertions never depend on an earlier visit.
            base.Open(drawerItem);
            if (drawerItem.EndsWith("LEAVE")) _phone.Tap("Pending");
        }

        /// <summary>
        /// Opens the picker behind a date field, sets the date and confirms it. The form's hours
        /// field is read after this, so it must already show the recomputed figure.
        /// </summary>
        private void PickDate(string field, DateTime date)
        {
            _phone.Tap(field);
            _phone.SetDate(null, date);
            _phone.Press("OK");
        }

        /// <summary>
        /// Single throws unless exactly one request has the id. The object returned is the one the
        /// server keeps, so a test can hold it before signing in and read its Status, EndDate or
        /// DocumentId after a save.
        /// </summary>
        private LeaveRequest Request(int id) => _server.State.LeaveRequests.Single(r => r.Id == id);

        /// <summary>
        /// A one-day request shows only its start date. A longer one joins start and end with a
        /// dash, in the short weekday, day, month and two-digit year form the rows use.
        /// </summary>
        private static string Dates(LeaveRequest r) =>
            r.StartDate.ToString("ddd, d MMM yy") + (r.EndDate == r.StartDate ? "" : " - " + r.EndDate.ToString("ddd, d MMM yy"));

        /// <summary>An annual leave request as its list row shows it.</summary>
        private static string AnnualRow(LeaveRequest r) => Dates(r) + " | Annual Leave | " + r.AmountTaken.ToString("0.##") + " Hours";

        /// <summary>
        /// Sums the Hours of the work days State.WorkDays gives for the user in the range, which is
        /// the figure the form should derive from the work pattern. Format 0.## drops trailing
        /// zeros, so 24.0 prints as 24.
        /// </summary>
        private decimal Hours(string username, DateTime from, DateTime to) => _server.State.WorkDays(_server.State.User(username), from, to).Sum(d => d.Hours);

        /// <summary>A picture file the gallery answers with: a PNG header naming its size.</summary>
        private string Picture(int width, int height)
        {
            // Writes into the device's data folder and overwrites the file on each call, so the
            // gallery can be given the path and its length can be read back.
            var path = Path.Combine(_data, "picture.png");
            // Width and height follow the fixed header bytes as four bytes each, reversed from
            // BitConverter's order, which on a little-endian machine puts the high byte first.
            // Nine zero bytes end the file, so every file is 16 + 4 + 4 + 9 = 33 bytes long.
            var bytes = new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }
                .Concat(BitConverter.GetBytes(width).Reverse()).Concat(BitConverter.GetBytes(height).Reverse()).Concat(new byte[9]).ToArray();
            File.WriteAllBytes(path, bytes);
            return path;
        }

        [Fact]
        public void LeavePage_ShowsTheAnnualBalance_AndNeedABreakStartsAnAnnualLeaveRequestForToday()
        {
            SignIn("alice");
            // One swipe from the Pay page reaches the Leave page.
            _phone.Swipe(true);
            var alice = _server.State.User("alice");
            var page = _phone.Screen();
            Assert.Contains("textViewTitle \"Leave\"", page);
            // The page balance uses the flag false, unlike the true used where the request test
            // checks the balance after a new request.
            Assert.Contains("LeaveBalanceValue \"" + _server.State.Balance(alice, 1, State.Today, false).ToString("0.##") + "\"", page);
            Assert.Contains("LeaveBalanceUnits \"WEEKS\"", page);
            Assert.Contains("LeavePPE \"As at " + DateTime.Today.ToString("dd MMMM yyyy") + "\"", page);

            _phone.Tap("Need a break?");
            var form = _phone.Screen();
            Assert.Contains("textViewTitle \"New Leave\"", form);
            Assert.Contains("LeaveTypeSpinner \"Annual Leave\"", form);
            Assert.Contains("FromTextView \"" + DateTime.Today.ToString("ddd, d MMM yy") + "\"", form);
            Assert.Contains("HoursTextView \"" + Hours("alice", State.Today, State.Today).ToString("0.##") + "\"", form);
        }

        [Fact]
        public void Home_WhenTheLastPageShownIsGone_OpensOnPay()
        {
            SignIn("alice");
            // Three swipes move the home pager off Pay, and the app carries that page across the
            // restart.
            for (var i = 0; i < 3; i++) _phone.Swipe(true);
            Restart();
            // Annual leave is removed after the restart but before the PIN is entered, so the home
            // that opens is built from the changed data.
            _server.State.User("alice").Leave.RemoveAll(l => l.LeaveTypeId == 1);
            Keys("1234");

            var home = _phone.Screen();
            Assert.DoesNotContain("APP CRASHED", home);
            Assert.Contains("viewLastPayslipButton \"View last payslip\"", home);
        }

        [Fact]
        public void LeavePage_SickToday_StartsASickLeaveRequestInDays()
        {
            SignIn("alice");
            _phone.Swipe(true);
            _phone.Tap("Sick today?");

            var form = _phone.Screen();
            // Sick today? switches the type and counts in days, so the hours field must be absent.
            Assert.Contains("LeaveTypeSpinner \"Sick Leave\"", form);
            Assert.Contains("DaysLabelView \"LEAVE DAYS\"", form);
            Assert.DoesNotContain("HoursLabelView", form);
        }

        [Fact]
        public void LeaveBalances_ListEveryLeaveTypeWithItsBalance()
        {
            SignIn("alice");
            _phone.Swipe(true);
            _phone.Menu("Leave Balances");

            var alice = _server.State.User("alice");
            var annual = _server.State.Balance(alice, 1, State.Today, false);
            var dialog = _phone.Screen();
            Assert.Contains("-- dialog: Leave Balances --", dialog);
            // The line shows weeks and, in brackets, the same balance times the user's hours per
            // week. Format #,##0.00 gives two decimals, so 2.5 weeks at 40 hours reads 2.50 Weeks
            // (100.00 Hours).
            Assert.Contains($"Annual Leave | {annual:#,##0.00} Weeks ({annual * alice.HoursPerWeek:#,##0.00} Hours)", dialog);
            Assert.Contains($"Sick Leave | {_server.State.Balance(alice, 2, State.Today, false):#,##0.00} Days", dialog);
            // Bereavement is checked against a literal 3.00 days rather than Balance.
            Assert.Contains("Bereavement Leave | 3.00 Days", dialog);
        }

        [Fact]
        public void PublicHolidays_OfTheUsersCountry_ThenOfACountryChosenFromTheBadge_AlsoAfterLeavingHome()
        {
            SignIn("alice");
            // My Leave carries no country badge. Visiting it first also checks that the holiday
            // page still loads after leaving home.
            Open("MY LEAVE");
            Assert.DoesNotContain("tvCountry", _phone.Screen());
            Open("HOME");
            _phone.Swipe(true);
            // Two swipes from Pay reach the Public Holiday page, which starts on the user's own
            // country.
            _phone.Swipe(true);

            var nz = _phone.Screen();
            Assert.Contains("textViewTitle \"Public Holiday\"", nz);
            Assert.Contains("tvCountry \"NZ\"", nz);
            Assert.Contains("Waitangi Day", nz);
            Assert.DoesNotContain("Australia Day", nz);
            Assert.Contains("- LAST YEAR", nz);
            Assert.Contains("- NEXT YEAR", nz);

            _phone.Tap("tvCountry");
            // Choosing another country from the badge menu reloads the list with only that
            // country's holidays.
            _phone.Menu("Australia");
            var au = _phone.Screen();
            Assert.Contains("tvCountry \"AU\"", au);
            Assert.Contains("Australia Day", au);
            Assert.DoesNotContain("Waitangi Day", au);
        }

        [Fact]
        public void MyLeave_ListsPendingAndApprovedRequestsByTab()
        {
            SignIn("alice");
            Open("MY LEAVE");
            var pending = _phone.Screen();
            // The brackets mark the selected tab.
            Assert.Contains("tabs: [Pending] | Approved | Withdrawn", pending);
            Assert.Contains(AnnualRow(Request(3)), pending);
            Assert.DoesNotContain("Sick Leave", pending);

            _phone.Tap("Approved");
            var approved = _phone.Screen();
            // Request 2 is an approved one-day sick request, so it appears only here and is
            // counted in days, singular.
            Assert.Contains(Dates(Request(2)) + " | Sick Leave | 1 Day", approved);
            Assert.DoesNotContain(Dates(Request(3)), approved);
        }

        [Fact]
        public void RequestLeave_HoursFromTheWorkPattern_IsSavedListedAndTakenFromTheProjectedBalance()
        {
            // Runs from a Monday four weeks ahead through the Wednesday after. Both balances are
            // taken at that end date.
            var start = State.ThisMonday.AddDays(28);
            var end = start.AddDays(2);
            var alice = _server.State.User("alice");
            // Read before the request exists, with the projected flag true.
            var before = _server.State.Balance(alice, 1, end, true);
            var hours = Hours("alice", start, end);
            SignIn("alice");
            Open("MY LEAVE");
            _phone.Menu("New Leave");
            _phone.Choose("LeaveTypeSpinner", "Annual Leave");
            PickDate("FromTextView", start);
            PickDate("ToTextView", end);
            Assert.Contains("HoursTextView \"" + hours.ToString("0.##") + "\"", _phone.Screen());

            _phone.Menu("Save");
            var list = _phone.Screen();
            Assert.Contains("toast: Leave request has been saved", list);
            // Looked up by employee and start date, since the test does not know the id the new
            // request gets.
            var saved = _server.State.LeaveRequests.Single(r => r.EmployeeId == alice.EmployeeId && r.StartDate == start);
            Assert.Equal((end, hours, "Hours", "Pending"), (saved.EndDate, saved.AmountTaken, saved.Unit, saved.Status));
            Assert.Contains(Dates(saved) + " | Annual Leave | " + hours.ToString("0.##") + " Hours", list);
            // Balance is in weeks, so the hours are divided by hours per week: 24 hours on a
            // 40-hour week lowers it by 0.6. The last argument compares to two decimal places.
            Assert.Equal(before - hours / alice.HoursPerWeek, _server.State.Balance(alice, 1, end, true), 2);
        }

        [Fact]
        public void EditMyPendingRequest_SaveOnlyOnceChanged_NewDatesRecomputeTheHours()
        {
            var request = Request(3);
            SignIn("alice");
            Open("MY LEAVE");
            _phone.Tap(Dates(request));
            var details = _phone.Screen();
            // An owner can only choose Pending or Withdrawn, and Save stays disabled until a field
            // changes.
            Assert.Contains("StatusSpinner \"Pending\" items: Pending | Withdrawn", details);
            Assert.Contains("Save (disabled)", details);

            var end = request.EndDate.AddDays(1);
            // Moving the end one day later must raise the hours to those of the longer range.
            PickDate("ToTextView", end);
            var hours = Hours("alice", request.StartDate, end);
            Assert.Contains("HoursTextView \"" + hours.ToString("0.##") + "\"", _phone.Screen());
            _phone.Menu("Save");

            Assert.Contains("toast: Leave request has been updated", _phone.Screen());
            // These read the server's request object, which the update changed in place.
            Assert.Equal((end, hours), (request.EndDate, request.AmountTaken));
        }

        [Fact]
        public void WithdrawMyPendingRequest_MovesItToTheWithdrawnTab()
        {
            var request = Request(3);
            SignIn("alice");
            Open("MY LEAVE");
            _phone.Tap(Dates(request));
            _phone.Choose("StatusSpinner", "Withdrawn");
            _phone.Menu("Save");

            Assert.Contains("toast: Leave request has been updated", _phone.Screen());
            // The Withdrawn tab tap then confirms that the row moved lists.
            Assert.Equal("Withdrawn", request.Status);
            _phone.Tap("Withdrawn");
            Assert.Contains(Dates(request) + " | Annual Leave", _phone.Screen());
        }

        [Fact]
        public void AttachPhoto_FromTheGallery_IsUploadedWithTheRequest_AndViewedFromTheServer()
        {
            var request = Request(3);
            SignIn("alice");
            Open("MY LEAVE");
            _phone.Tap(Dates(request));
            _phone.Tap("AttachPhotoImageView");
            // The attach image first asks for a source; the gallery then returns the file Picture
            // wrote.
            _phone.Press("Choose from Gallery");
            var picture = Picture(640, 480);
            _phone.Photo(picture);
            Assert.Contains("CancelAttachPhotoImageView", _phone.Screen());
            // The unscaled option is labelled with the file's byte length, 33 for every Picture
            // file.
            _phone.Choose("ScaleOptionsListView", "Actual Size (" + new FileInfo(picture).Length + "B)");
            _phone.Menu("Save");

            Assert.Contains("toast: Leave request has been updated", _phone.Screen());
            // Exactly one document must exist on the server, and the request must point to it.
            var document = Assert.Single(_server.State.Documents);
            Assert.Equal(document.Id, request.DocumentId);

            _phone.Tap(Dates(request));
            _phone.Tap("AttachPhotoImageView");
            // Reopening fetches the photo back, and the viewer reports the 640 by 480 size written
            // into its header.
            Assert.Contains("image_view (photo 640x480)", _phone.Screen());
        }

        [Fact]
        public void NewRequest_ByAnApprover_AssignsTheChosenProxyForItsDates()
        {
            var start = State.ThisMonday.AddDays(28);
            SignIn("mere");
            Open("MY LEAVE");
            _phone.Menu("New Leave");
            _phone.Choose("LeaveTypeSpinner", "Annual Leave");
            PickDate("FromTextView", start);
            PickDate("ToTextView", start.AddDays(2));
            _phone.Menu("Save");
            // A save by an approver first asks who will stand in, through an autocomplete prompt.
            Assert.Contains("AutoCompleteTextView autoAlert", _phone.Screen());

            _phone.Type("autoAlert", "Da");
            _phone.Choose("autoAlert", "Dana Lee");
            _phone.Press("OK");

            Assert.Contains("toast: Assigning proxy successful.", _phone.Screen());
            var proxy = Assert.Single(_server.State.Proxies);
            // The single proxy covers exactly the request's start and end dates.
            Assert.Equal((10, 13, start, start.AddDays(2)), (proxy.OwnerPersonId, proxy.ProxyPersonId, proxy.StartDate, proxy.EndDate));
        }

        [Fact]
        public void ApproveLeave_TheSelectedReporteeRequestIsApproved()
        {
            var request = Request(4);
            var row = "Bob Smith | " + AnnualRow(request);
            SignIn("mere");
            Open("APPROVE LEAVE");
            Assert.Contains("approve_all_button \"Approve All\"", _phone.Screen());

            // The @ target picks the select control inside the row with that text. Selecting a row
            // swaps in the per-row Approve and Withdraw buttons.
            _phone.Tap("viewSelectApproveLeave @ " + row);
            Assert.Contains("withdraw_button \"Withdraw\"", _phone.Screen());
            _phone.Tap("approve_button");

            Assert.Contains("toast: Leave request(s) have been approved", _phone.Screen());
            Assert.Equal(("Approved", "Mere Tait"), (request.Status, request.ActionedBy));
            // Request 3 staying pending shows that only the selected row was approved.
            Assert.Equal("Pending", Request(3).Status);
        }

        [Fact]
        public void ApproveLeave_WithdrawSelected_AsksFirst()
        {
            var request = Request(4);
            SignIn("mere");
            Open("APPROVE LEAVE");
            _phone.Tap("viewSelectApproveLeave @ Bob Smith | " + AnnualRow(request));
            _phone.Tap("withdraw_button");
            // Withdrawing asks first; the status changes only after Yes.
            Assert.Contains("Are you sure you would like to withdraw the selected leave requests?", _phone.Screen());
            _phone.Press("Yes");

            Assert.Contains("toast: Leave request(s) have been withdrawn", _phone.Screen());
            Assert.Equal("Withdrawn", request.Status);
        }

        [Fact]
        public void ReporteeRequest_ApprovedFromItsDetails_WithItsPhotoRemoved()
        {
            var request = Request(4);
            // The document and the request are linked both ways, so the details page loads a
            // photo.
            _server.State.Documents.Add(new Document { Id = 900, LeaveRequestId = 4, Name = "note.png", Bytes = File.ReadAllBytes(Picture(10, 10)) });
            request.DocumentId = 900;
            SignIn("mere");
            Open("APPROVE LEAVE");
            // Tapping the line layout opens the details instead of selecting the row.
            _phone.Tap("leaveRequestLineLayout @ Bob Smith | " + AnnualRow(request));
            var details = _phone.Screen();
            Assert.Contains("textViewTitle \"Bob Smith\"", details);
            Assert.Contains("LeaveReasonSpinner \"Family event\"", details);
            // An approver also gets Approved among the status choices.
            Assert.Contains("StatusSpinner \"Pending\" items: Pending | Withdrawn | Approved", details);
            Assert.Contains("Save (disabled)", details);

            _phone.Tap("CancelAttachPhotoImageView");
            _phone.Choose("StatusSpinner", "Approved");
            _phone.Menu("Save");

            Assert.Contains("toast: Leave request has been updated", _phone.Screen());
            // Removing the photo and approving are saved together. The request's DocumentId
            // returns to 0 and the server drops the document.
            Assert.Equal(("Approved", 0), (request.Status, request.DocumentId));
            Assert.Empty(_server.State.Documents);
        }

        [Fact]
        public void ShareMyPendingLeave_SendsItsDates()
        {
            var request = Request(3);
            SignIn("alice");
            Open("MY LEAVE");
            _phone.Menu("Share");

            var shared = _phone.Screen();
            Assert.Contains("subject: Upcoming Leave", shared);
            Assert.Contains("Please note my upcoming leave on the following date(s):", shared);
            // The shared text uses the full weekday name, unlike the list rows.
            Assert.Contains(" - " + request.StartDate.ToString("dddd, d MMM yy") + " to " + request.EndDate.ToString("dddd, d MMM yy"), shared);
        }
    }
}
