/*
 * Drives the home, pay, timesheet, profile and notification screens on a simulated phone and
 * checks the server state after each action. The helpers read that state directly. Run picks a run
 * of pay group 1 by status, RunLabel prints a run as its pickers show it, Values gathers a user's
 * timesheet values for a run, and LatestPayslip finds the newest payslip. Values and LatestPayslip
 * query on every call, so they always reflect what the device last saved. Timesheet statuses are
 * compared as the strings the server stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalroLio.Server;
using Xunit;

namespace DalroLio.Tests.Device
{
    /// <summary>
    /// Home, pay, timesheet, employee information and notification jobs as a user does them on the
    /// device, against the server replacement; each test boots a fresh device with an empty data folder.
    /// </summary>
    public class WorkOnDeviceTests : DeviceTest
    {
        /// <summary>
        /// Single throws unless pay group 1 has exactly one run with that status, so the tests rely
        /// on one In Progress and one Pending run.
        /// </summary>
        private PayRun Run(string status) => _server.State.PayRuns.Single(r => r.PayGroupId == 1 && r.Status == status);

        /// <summary>
        /// The run label the pay run pickers and the approval header print, built from the period
        /// end and the run id.
        /// </summary>
        private static string RunLabel(PayRun run) => $"PE {run.End:d MMM yyyy}, Pay Run {run.Id}";

        private List<TimesheetValue> Values(string username, PayRun run) =>
            _server.State.Timesheets.Where(v => v.EmployeeId == _server.State.User(username).EmployeeId && v.PayRunId == run.Id).ToList();

        /// <summary>
        /// Ordered by the run's end so the last one is the newest. Last throws if the user has no
        /// payslips.
        /// </summary>
        private Payslip LatestPayslip(string username) =>
            _server.State.Payslips.Where(p => p.EmployeeId == _server.State.User(username).EmployeeId).OrderBy(p => p.Run.End).Last();

        [Fact]
        public void HomeShell_DrawerListsTheUsersItems_BackReturnsHome_ThenLogsOut()
        {
            SignIn("alice");
            _phone.Tap("menuIcon");
            var drawer = _phone.Screen();
            // A user with no approvals gets seven drawer items, with HOME marked current.
            Assert.Contains("drawer_menu_list (7 items)", drawer);
            Assert.Contains("* HOME", drawer);
            Assert.Contains("- MY TIMESHEET", drawer);
            Assert.DoesNotContain("APPROVE", drawer);

            _phone.Tap("EMPLOYEE INFO");
            Assert.Contains("textViewTitle \"Employee Info\"", _phone.Screen());
            // Back from a drawer page returns to the Pay home, and Back from home leaves for the
            // PIN login.
            _phone.Back();
            Assert.Contains("textViewTitle \"Pay\"", _phone.Screen());
            _phone.Back();
            Assert.Equal("LoginPinActivity", _phone.Activity);
        }

        [Fact]
        public void PayPage_ShowsTheNextPayDay()
        {
            SignIn("alice");

            // Weekly periods end on Sunday; the pay group pays three days later.
            var today = DateTime.Today;
            // The modulo maps Monday to 0 and Sunday to 6, so subtracting from 6 gives the days
            // left to Sunday. On a Wednesday, (3 + 6) % 7 = 2 and 6 - 2 = 4 reach Sunday, then 3
            // more gives the next Wednesday. On a Sunday the sum is 0 + 3, the coming Wednesday.
            var payDay = today.AddDays(6 - ((int)today.DayOfWeek + 6) % 7 + 3);
            Assert.Contains($"nextPayDate \"{payDay:dd MMMMM yyyy}\"", _phone.Screen());
        }

        [Fact]
        public void PayrollSummary_ForAChosenDateRange_TotalsThePayslipsInIt()
        {
            SignIn("alice");
            // Three swipes from Pay reach the payroll summary page.
            for (var i = 0; i < 3; i++) _phone.Swipe(true);
            var payDay = LatestPayslip("alice").DCDate;

            _phone.Tap("tvDateRange");
            // Setting both ends of the range to the latest pay day means only payslips dated that
            // day are totalled.
            _phone.SetDate("start_date_range_picker", payDay);
            _phone.Tap("End");
            _phone.SetDate("end_date_range_picker", payDay);
            _phone.Tap("Set");

            var screen = _phone.Screen();
            Assert.Contains($"tvDateRange \"From {payDay:d MMM yyyy} to {payDay:d MMM yyyy}\"", screen);
            Assert.Contains("tvTimesEarnedValue \"$1,157\"", screen);
            Assert.Contains("- PAYE | $201", screen);
        }

        [Fact]
        public void Payslip_LatestFirst_PagesToAnEarlierOneAndBack()
        {
            SignIn("alice");
            _phone.Tap("View last payslip");
            var latest = _phone.Screen();
            Assert.Contains($"{LatestPayslip("alice").DCDate:MMM yyyy}".ToUpperInvariant(), latest);
            Assert.Contains("tvNetPay \"$839.23\"", latest);
            // The newest payslip opens first, with the left arrow disabled since there is nothing
            // newer.
            Assert.Contains("imageViewLeft (disabled)", latest);

            _phone.Tap("imageViewRight");
            var earlier = _phone.Screen();
            Assert.DoesNotContain("imageViewLeft (disabled)", earlier);
            // Paging right must change the pay day line, and paging left must bring the first one
            // back.
            Assert.NotEqual(PayDay(latest), PayDay(earlier));

            _phone.Tap("imageViewLeft");
            Assert.Equal(PayDay(latest), PayDay(_phone.Screen()));
        }

        /// <summary>
        /// Returns the single line holding the pay day view; Single throws if the screen has none
        /// or several.
        /// </summary>
        private static string PayDay(string screen) => screen.Split('\n').Single(l => l.Contains("tvPayDayDate"));

        [Fact]
        public void EmailPayslip_BlankPasswordIsRefused_ThenThePayslipIsSent()
        {
            SignIn("alice");
            _phone.Tap("View last payslip");
            _phone.Tap("Email payslip");
            _phone.Press("Enter Password");
            // Trying again with the field still blank is refused before anything is sent.
            _phone.Press("Try again");
            Assert.Contains("Password field can not be blank!", _phone.Screen());
            _phone.Press("OK");
            Assert.Contains("editTextPayslipEmailPassword", _phone.Screen());

            _phone.Type("editTextPayslipEmailPassword", "s3cret");
            _phone.Press("Try again");

            Assert.Contains("Payslip has been sent", _phone.Screen());
            var mail = Assert.Single(_server.State.SentMails);
            // Exactly one mail is recorded, carrying the newest payslip's pay packet to the user's
            // own address.
            Assert.Equal((LatestPayslip("alice").PayPacketId, "alice.brown@example.com"), (mail.PayPacketId, mail.To));
        }

        [Fact]
        public void PayrollSetup_ShowsPayrollDetailsBankAccountsAndKiwiSaver()
        {
            SignIn("alice");
            _phone.Tap("View payroll setup");
            // Each tap expands one section so all three can be checked on one screen.
            _phone.Tap("PAYROLL DETAILS");
            _phone.Tap("BANK ACCOUNT DETAILS");
            _phone.Tap("KIWISAVER DETAILS");

            var screen = _phone.Screen();
            Assert.Contains("\"IRD Number\"", screen);
            // The tax number is shown read-only.
            Assert.Contains("\"123-456-789\" (disabled)", screen);
            Assert.Contains("baseAccountDetailItem_txt_amount \"$100.00\"", screen);
            Assert.Contains("baseAccountDetailItem_txt_amount \"Balance\"", screen);
            Assert.Contains("controlsPayrollSetupDetailBaseItem_txt_value \"4%\"", screen);

            _phone.Tap("Request change");
            // Request change hands an email to the system chooser. Back then returns to the setup
            // page.
            Assert.Contains("opened in another app: android.intent.action.CHOOSER com.android.email\n    subject: Request to change payroll setup information", _phone.Screen());
            _phone.Back();
            Assert.Contains("textViewTitle \"Payroll Setup\"", _phone.Screen());
        }

        [Fact]
        public void PayrollSetup_InAnotherCountry_ShowsPayrollDetailsAndBankAccounts()
        {
            // The new country is added and the user is moved into it before sign-in, so the setup
            // loads for that country.
            _server.State.Countries.Add(new Country { Name = "Fiji", Code = "FJ" });
            _server.State.User("dana").Country = "FJ";
            SignIn("dana");
            _phone.Tap("View payroll setup");

            var screen = _phone.Screen();
            Assert.Contains("expand_text_view \"BANK ACCOUNT DETAILS\"", screen);
            // This country's setup has no superannuation section.
            Assert.DoesNotContain("SUPERANNUATION DETAILS", screen);
        }

        [Fact]
        public void MyTimesheet_ChooseTheCurrentRun_SubmitForPeriod_ThenWithdrawOneDay()
        {
            // The earlier run's inactive pay type is warned of there, and not on the current run.
            var earlier = Run("In Progress");
            // Status 3 on this value means it is shown on the earlier run.
            _server.State.Timesheets.Add(new TimesheetValue { Id = 5001, PayRunId = earlier.Id, EmployeeId = _server.State.User("alice").EmployeeId, Day = earlier.Start, PayComponentId = "13", Value = 1, Status = "3" });
            SignIn("alice");
            Open("MY TIMESHEET");
            var current = Run("Pending");
            _phone.Tap("text_selectPayRun");
            // Runs are switched through the picker by their label, each time confirmed with OK.
            _phone.Tap("rbSelectPayGroup @ " + RunLabel(Run("In Progress")));
            _phone.Tap("OK");
            Assert.Contains("Night Shift Allowance", _phone.Screen());
            _phone.Tap("text_selectPayRun");
            _phone.Tap("rbSelectPayGroup @ " + RunLabel(current));
            _phone.Tap("OK");
            Assert.DoesNotContain("Night Shift Allowance", _phone.Screen());

            _phone.Tap("Submit for Period");
            _phone.Press("Yes");
            Assert.Contains("Your timesheet has been submitted for this period.", _phone.Screen());
            // Submitting marks all five values of the current run with status 2.
            Assert.Equal(5, Values("alice", current).Count(v => v.Status == "2"));

            var tuesday = current.Start.AddDays(1);
            // The row text is pay type, day and amount; the run starts on a Monday, so the day
            // after it is the Tuesday.
            _phone.Tap($"vSelectOnClick @ Ordinary Time | {tuesday:ddd, dd MMM yyyy} | 8");
            _phone.Tap("Withdraw");
            _phone.Press("Yes");
            Assert.Contains("toast: Timesheet(s) have been withdrawn.", _phone.Screen());
            // Withdrawing a day deletes its value on the server instead of changing its status.
            Assert.Equal(4, Values("alice", current).Count);
            Assert.DoesNotContain(Values("alice", current), v => v.Day == tuesday);
        }

        /// <summary>
        /// Fills the add form the way a user does. The amount is typed on the keypad dialog, a
        /// department is chosen for costing, and the entry is saved for the form's default day.
        /// </summary>
        private void AddEntry(string payType, string amount)
        {
            _phone.Menu("Add");
            _phone.Choose("spPayType", payType);
            _phone.Tap("txtAmount");
            _phone.Tap(amount);
            _phone.Press("OK");
            _phone.Tap("spCosting");
            _phone.Tap("rbSelectDepartment @ AKL - Auckland Office | Auckland Office");
            _phone.Tap("btnOkSelectDepartmentDialog");
            _phone.Menu("Save");
        }

        [Fact]
        public void TimesheetEntry_Added_AndTheSameEntryAgainIsRefusedWithTheServersMessage()
        {
            SignIn("alice");
            Open("MY TIMESHEET");
            var current = Run("Pending");

            AddEntry("Overtime 1.5", "2");
            Assert.Contains("toast: Timesheet has been saved.", _phone.Screen());
            // The new entry lands on the first day of the current run.
            Assert.Contains($"- Overtime 1.5 | {current.Start:ddd, dd MMM yyyy} | AKL - Auckland Office | 2", _phone.Screen());

            AddEntry("Overtime 1.5", "3");
            // The second entry for the same pay type and day is refused with the server's
            // duplicate message. The stored amount stays at 2.
            Assert.Contains(TimesheetApi.Duplicate, _phone.Screen());
            Assert.Equal(2m, Values("alice", current).Single(v => v.PayComponentId == "11").Value);
        }

        [Fact]
        public void TimesheetEntry_EditedBesideUnsavedWorkPatternRows_IsSaved_ThenDeleted()
        {
            var current = Run("Pending");
            var alice = _server.State.User("alice");
            // Seeds one saved entry on the first day. The week's Ordinary Time rows then come from
            // the work pattern and have no saved value yet.
            _server.State.Timesheets.Add(new TimesheetValue { Id = 5000, PayRunId = current.Id, EmployeeId = alice.EmployeeId, Day = current.Start, PayComponentId = "11", Value = 1, Status = "1" });
            SignIn("alice");
            Open("MY TIMESHEET");
            var friday = $"Ordinary Time | {current.Start.AddDays(4):ddd, dd MMM yyyy} | 8";

            // Friday is four days after the run's Monday start.
            _phone.Choose("listview_myTimeSheet", friday);
            _phone.Tap("txtAmount");
            // Delete clears the prefilled amount before 6 is typed.
            _phone.Tap("Delete");
            _phone.Tap("6");
            _phone.Press("OK");
            _phone.Menu("Save");
            Assert.Contains("toast: Timesheet has been updated.", _phone.Screen());
            // Saving a work pattern row creates its value on the server with the new amount.
            Assert.Equal(6m, Values("alice", current).Single(v => v.Day == current.Start.AddDays(4)).Value);

            _phone.Tap("Overtime 1.5");
            // Withdrawing from the edit screen deletes the saved entry; pay component 11 is the
            // one listed as Overtime 1.5.
            _phone.Tap("btnWithdrawTimeSheetOnEdit");
            _phone.Press("Yes");
            Assert.Contains("toast: Timesheet has been deleted.", _phone.Screen());
            Assert.DoesNotContain(Values("alice", current), v => v.PayComponentId == "11");
        }

        [Fact]
        public void ApproveTimesheet_ManagerApprovesAll_ThenRemindsEmployees()
        {
            SignIn("mere");
            Open("APPROVE TIMESHEET");
            var current = Run("Pending");
            var screen = _phone.Screen();
            Assert.Contains($"txtSelectPayrunApprove \"{RunLabel(current)}\"", screen);
            Assert.Contains("- Bob Smith | Ordinary Time 7.5 | Office", screen);

            _phone.Tap("Approve All");
            // The first tap opens a confirmation whose button has the same caption.
            _phone.Press("Approve All");
            Assert.Contains("toast: Timesheet has been approved.", _phone.Screen());
            // Every value of the reportee's current run must end with status 3.
            Assert.All(Values("bob", current), v => Assert.Equal("3", v.Status));

            _phone.Menu("Notify employees");
            _phone.Press("Yes");
            Assert.Contains("toast: Employees have been notified.", _phone.Screen());
            // The reminder reaches the employee as a stored notification of the reminder type.
            Assert.Contains(_server.State.Notifications, n => n.Username == "alice" && n.Type == "EmployeeEnterTimesheetReminder");
        }

        [Fact]
        public void ApproveTimesheet_WithNoPayRuns_HasNoOneToNotify()
        {
            // With no runs, Notify employees must neither crash nor raise a dialog.
            _server.State.PayRuns.Clear();
            SignIn("mere");
            Open("APPROVE TIMESHEET");
            _phone.Menu("Notify employees");

            var screen = _phone.Screen();
            Assert.DoesNotContain("APP CRASHED", screen);
            Assert.DoesNotContain("-- dialog", screen);
        }

        [Fact]
        public void ApproveOneTimesheet_ShowsTheEmployeesDays_AndApprovesThem()
        {
            SignIn("mere");
            Open("APPROVE TIMESHEET");
            var current = Run("Pending");
            _phone.Tap("Bob Smith");
            var detail = _phone.Screen();
            Assert.Contains("textViewTitle \"Bob Smith\"", detail);
            Assert.Contains($"- Ordinary Time | {current.Start:ddd, dd MMM yyyy} | 7.5", detail);
            Assert.DoesNotContain("No timesheet entries.", detail);

            _phone.Tap("Approve");
            // After approving, the app returns to the approval list.
            _phone.Press("Approve");

            Assert.Contains("toast: Timesheet has been approved.", _phone.Screen());
            Assert.Contains("textViewTitle \"Approve Timesheet\"", _phone.Screen());
            Assert.Equal("3", Values("bob", current).Single().Status);
        }

        [Fact]
        public void EmployeeInfo_EditedPhoneIsSaved_AndComesBack()
        {
            SignIn("alice");
            Open("EMPLOYEE INFO");
            _phone.Tap("CONTACT");
            // Type finds the field by its current text and replaces it.
            _phone.Type("021 555 0101", "021 555 0999");
            _phone.Menu("Save");
            Assert.Contains("toast: Saved successfully", _phone.Screen());

            Open("HOME");
            Open("EMPLOYEE INFO");
            _phone.Tap("CONTACT");
            Assert.Contains("\"021 555 0999\"", _phone.Screen());
            // Last takes the most recent value stored for this person and datasource, so earlier
            // values do not affect the check.
            Assert.Equal("021 555 0999", _server.State.ProfileValues.Last(v => v.PersonId == _server.State.User("alice").PersonId && v.DatasourceId == 5).Value);
        }

        [Fact]
        public void EmployeeInfo_LeftWithUnsavedEdits_SaveChecksTheForm_ThenSavesAndLeaves()
        {
            SignIn("alice");
            Open("EMPLOYEE INFO");
            _phone.Tap("CONTACT");
            _phone.Type("021 555 0101", "021 555 0999");
            _phone.Type("alice.brown@example.com", "not-an-email");
            // Leaving with unsaved edits asks whether to save. Save first checks the form and
            // keeps the user on the page while the email is invalid.
            Open("HOME");
            _phone.Press("Save");
            Assert.Contains("There were validation errors", _phone.Screen());
            _phone.Press("OK");
            Assert.Contains("textViewTitle \"Employee Info\"", _phone.Screen());

            // Once the email is valid, Save stores both fields and then leaves for home.
            _phone.Type("not-an-email", "alice@example.org");
            Open("HOME");
            _phone.Press("Save");
            Assert.Contains("toast: Saved successfully", _phone.Screen());
            Assert.Contains("textViewTitle \"Pay\"", _phone.Screen());
            Assert.Equal("alice@example.org", _server.State.ProfileValues.Last(v => v.PersonId == _server.State.User("alice").PersonId && v.DatasourceId == 4).Value);
        }

        [Fact]
        public void ReporteeInfo_ChosenByName_IsShownReadOnly()
        {
            SignIn("mere");
            Open("EMPLOYEE INFO");
            _phone.Tap("View reportee");
            _phone.Type("tv_reportee_search", "Bo");
            _phone.Choose("tv_reportee_search", "Bob Smith");
            // The reportee is picked from the search suggestions, and the profile opens in its own
            // activity.
            _phone.Press("Submit");

            Assert.Equal("ProfileReporteeActivity", _phone.Activity);
            _phone.Tap("CONTACT");
            // A reportee's fields are shown disabled.
            Assert.Contains("\"bob.smith@example.com\" (disabled)", _phone.Screen());
        }

        [Fact]
        public void Notifications_OpeningOneMarksItReadAndShowsThePayslip_ClearAllEmptiesTheList()
        {
            SignIn("alice");
            Open("NOTIFICATIONS");
            Assert.Contains("- Your latest payslip is available.", _phone.Screen());

            _phone.Tap("Your latest payslip is available.");
            Assert.Contains("textViewTitle \"Payslip\"", _phone.Screen());
            // Opening a notification marks it read on the server.
            Assert.True(_server.State.Notifications.Single(n => n.Username == "alice" && n.Type == "Payslip").Read);

            Open("NOTIFICATIONS");
            _phone.Tap("Clear All");
            _phone.Press("Clear All");
            Assert.Contains("listView (0 items)", _phone.Screen());
            // Clear All removes the user's notifications on the server as well as from the list.
            Assert.DoesNotContain(_server.State.Notifications, n => n.Username == "alice");
        }

        [Fact]
        public void LeaveNotifications_OpenMyLeaveOnTheirRequestsTab()
        {
            // This class uses the base Open, so the leave list is not forced to its Pending tab.
            SignIn("alice", allowPush: true);
            Open("NOTIFICATIONS");
            _phone.Tap("Your Annual Leave request has been approved by Mere Tait.");
            // An approval notification opens My Leave on the Approved tab.
            Assert.Contains("tabs: Pending | [Approved] | Withdrawn", _phone.Screen());

            _phone.Push(new Dictionary<string, string>
            {
                ["targetUsername"] = "alice", ["type"] = "LeaveDenied", ["title"] = "Leave declined", ["message"] = "Your leave was declined.", ["id"] = "78"
            });
            _phone.OpenNotification("Leave declined");
            // A declined leave push opens the Withdrawn tab instead.
            Assert.Contains("tabs: Pending | Approved | [Withdrawn]", _phone.Screen());
        }

        [Fact]
        public void PushMessage_BecomesANotification_ThatOpensItsTarget()
        {
            SignIn("alice", allowPush: true);
            _phone.Push(new Dictionary<string, string>
            {
                ["targetUsername"] = "alice", ["type"] = "ApprovedLeave", ["title"] = "Leave approved", ["message"] = "Your leave has been approved.", ["id"] = "77"
            });
            var home = _phone.Screen();
            // A push raises the home counter and a system notification, and the drawer shows the
            // same count.
            Assert.Contains("textViewNotificationCounter \"1\"", home);
            Assert.Contains("notification: Leave approved - Your leave has been approved.", home);
            _phone.Tap("menuIcon");
            Assert.Contains("- NOTIFICATIONS | 1", _phone.Screen());

            _phone.OpenNotification("Leave approved");

            Assert.Contains("textViewTitle \"My Leave\"", _phone.Screen());
        }
    }
}
