/*
 * Drives the timesheet API end to end against an in-process ApiServer, signing in as different
 * users to act as employee and manager. The constructor signs in as alice, picks the one pay run
 * that covers today, and builds a two-hour "Overtime 1.5" entry on the run's second day.
 * SaveOvertime and Sheet wrap the callback-style calls so that each test can save, submit, approve
 * and read back the same sheet, then assert the status strings at each stage. The job-cost-box and
 * smart-timesheet tests read the server's job cost tree and check a weekly entry's hours and
 * submission.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalroLio.Core.BusinessLayer.Model.SmartTimesheet;
using DalroLio.Core.BusinessLayer.Model.TimeSheet;
using DalroLio.Core.ServiceAccessLayer.API;
using Xunit;
using static DalroLio.Tests.Api.ApiServer;
using SmartJobCostBoxes = DalroLio.Core.ServiceAccessLayer.API.SmartTimesheet.JobCostBox;
using SmartSummary = DalroLio.Core.ServiceAccessLayer.API.SmartTimesheet.Summary;
using SmartTimesheet = DalroLio.Core.ServiceAccessLayer.API.SmartTimesheet.Timesheet;

namespace DalroLio.Tests.Api
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own ApiServer and a fresh
    /// overtime entry, and Dispose shuts that server down.
    /// </summary>
    public class TimesheetApiTests : IDisposable
    {
        private readonly ApiServer _server = new ApiServer();
        private readonly UserInfo _alice;
        private readonly OnlinePayRunInfo _run;
        private readonly DailyTimesheetInfo _overtime;

        public TimesheetApiTests()
        {
            _server.SignIn("alice");
            _alice = Call<UserInfo>((ok, error) => TimeSheet.GetUserInfo("alice", ok, error));
            // Single throws unless exactly one of alice's online pay runs has a period that
            // includes today, so the server data must always hold one current run.
            _run = Call<IList<OnlinePayRunInfo>>((ok, error) => TimeSheet.GetEmployeeOnlinePayRuns(ok, error)).Single(r => r.PeriodEndDate >= DateTime.Today && r.PeriodStartDate <= DateTime.Today);
            var config = Call<TimesheetConfig>((ok, error) => TimeSheet.GetTimeSheetConfigObject(RunId, ok, error));
            // Status "0" is what the entry is sent with; the server answers with "1" after a save
            // and "2" after a submit, as the first test asserts.
            _overtime = new DailyTimesheetInfo
            {
                Day = _run.PeriodStartDate.AddDays(1), EmployeeId = _alice.EmployeeId, PayComponentId = config.PayComponents.Single(p => p.Name == "Overtime 1.5").Id, Value = 2, Status = "0"
            };
        }

        public void Dispose() => _server.Dispose();

        /// <summary>
        /// The pay run id arrives as a string and is parsed on every use, so a non-numeric id makes
        /// int.Parse throw in whichever call needs it first.
        /// </summary>
        private int RunId => int.Parse(_run.Id);

        /// <summary>
        /// Returns the call as a delegate instead of running it, so the same save can be handed to
        /// Call when it should succeed and to Fail when a refusal is expected.
        /// </summary>
        private Action<Action<string>, Func<Exception, string, bool>> SaveOvertime() => (ok, error) =>
            TimeSheet.SaveTimeSheet(RunId, new DailyTimesheet { EmployeeDailyTimesheetValues = new List<DailyTimesheetInfo> { _overtime } }, ok, error);

        /// <summary>
        /// Reads alice's sheet by her employee code as whichever user is signed in, so after the
        /// switch to mere it reads the sheet through the manager's session.
        /// </summary>
        private DailyTimesheet Sheet() => Call<DailyTimesheet>((ok, error) => TimeSheet.GetDailyEmployeeTimesheet(RunId, _alice.EmployeeCode, ok, error));

        [Fact]
        public void Timesheet_Saved_Submitted_ThenApprovedByTheManager()
        {
            Call(SaveOvertime());
            var saved = Sheet();
            // The submit model is built from the sheet just read back, so the submit carries the
            // saved entry as the server stored it.
            Call<string>((ok, error) => TimeSheet.SubmitAllTimeSheet(RunId, new SubmitTimesheetModel(saved, new List<string> { _alice.EmployeeCode }), ok, error));
            var submitted = Sheet();

            // Everything after this point runs as mere, who sees alice as a reportee and approves
            // her sheet.
            _server.SignIn("mere");
            var pending = Call<ReporteeTimesheet>((ok, error) => TimeSheet.GetReporteeTimesheetSummary(RunId, _alice.CompanyCode, ok, error)).Rows.Single(r => r.EmployeeCode == _alice.EmployeeCode);
            var approval = new ApproveTimesheetModel { EmployeeCodes = { _alice.EmployeeCode } };
            Call<string>((ok, error) => TimeSheet.ApproveTimesheet(RunId, approval, ok, error));
            var approved = Sheet();

            Assert.Equal("1", saved.EmployeeDailyTimesheetValues.Single(v => v.PayComponentId == _overtime.PayComponentId).Status);
            Assert.All(submitted.EmployeeDailyTimesheetValues, v => Assert.Equal("2", v.Status));
            Assert.Equal(1, pending.Status);
            // The overtime value 2 on the pay component comes back in the manager's summary cell
            // as the text "2 Hours".
            Assert.Contains(pending.PgcpInfo.PGCPCells, c => c.Header.Name == "Overtime 1.5" && c.Data == "2 Hours");
            // Approval sets every entry's status to the enum name of TimesheetStatus.Approved and
            // records the approver's display name.
            Assert.All(approved.EmployeeDailyTimesheetValues, v => Assert.Equal((TimesheetStatus.Approved.ToString(), "Mere Tait"), (v.Status, v.ApprovedBy)));
        }

        [Fact]
        public void Timesheet_DuplicateEntry_IsRefused()
        {
            Call(SaveOvertime());

            // The second identical save has the same pay component, day, costing and employee, so
            // the server refuses it, and Fail hands back the message.
            var (_, message) = Fail(SaveOvertime());

            Assert.Equal("A timesheet entry already exists for the same PGCP/day/costing/employee.", message);
            // The refused save leaves exactly one overtime entry behind.
            Assert.Single(Sheet().EmployeeDailyTimesheetValues, v => v.PayComponentId == _overtime.PayComponentId);
        }

        [Fact]
        public void JobCostBoxes_ASavedJobSelectsItselfAndTheClientAboveIt()
        {
            var levels = Call<IList<JobCostBoxLevel>>((ok, error) => SmartJobCostBoxes.GetJobCostBoxes(ok, error)).ToList();

            // Box 71 sits under box 60 on the level above, so the selection marks 60 on the first
            // level and 71 on the second.
            var selection = new JobCostBoxHelper(levels).GetJobCostBoxSelectionWithId(71);

            Assert.Equal(new int?[] { 60, 71 }, selection.Select(l => l.SelectedJobCostBoxId));
            // The second level lists only the children of 60, with the -1 placeholder first.
            Assert.Equal(new[] { -1, 70, 71 }, selection[1].JobCostBoxes.Select(b => b.Id));
        }

        [Fact]
        public void SmartTimesheet_EntryCreated_Summarised_AndSubmitted()
        {
            // DayOfWeek counts Sunday as 0, so (day + 6) % 7 is the number of days since Monday:
            // on a Wednesday (3) it is 2, and on a Sunday (0) it is 6.
            var monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
            // Takes the first real box on the deepest level, skipping the -1 placeholder.
            var job = Call<IList<JobCostBoxLevel>>((ok, error) => SmartJobCostBoxes.GetJobCostBoxes(ok, error)).Last().JobCostBoxes.First(b => b.Id != -1);
            // The entry runs from 9:00 to 11:30 on Wednesday of this week, which is 2.5 hours.
            var entry = new SmartTimesheetEntryModel { Date = monday.AddDays(2), StartTime = new TimeSpan(9, 0, 0), EndTime = new TimeSpan(11, 30, 0), JobCostBoxId = job.Id };
            WeeklyTimesheetInfo Week() => Call<WeeklyTimesheetSummaryInfo>((ok, error) =>
                SmartSummary.GetWeeklyTimesheetSummary(monday, TimesheetSummaryInfo.DisplayFrequencyType.Weekly, ok, error)).WeeklyTimeSheetInfos.Single();
            // The week's hours are read before the entry is created, so the test holds even when
            // the week already has entries.
            var hoursBefore = Week().Hours;

            var id = int.Parse(Call<string>((ok, error) => SmartTimesheet.CreateSmartTimesheetEntry(entry, ok, error)));
            var daily = Call<DailyTimesheetSummaryInfo>((ok, error) => SmartSummary.GetDailyTimesheetSummary(monday, ok, error)).DailyTimeSheetInfos.Single(e => e.Id == id);
            var hoursAfter = Week().Hours;
            Call<string>((ok, error) => SmartSummary.SubmitSmartTimesheets(monday, TimesheetSummaryInfo.DisplayFrequencyType.Weekly, ok, error));
            var submitted = Call<SmartTimesheetEntryModel>((ok, error) => SmartTimesheet.GetSmartTimesheetEntry(id, ok, error));

            Assert.Equal(2.5m, daily.Hours);
            // JobCostBoxDisplayName holds the costing path, and its last element is the job's own
            // name.
            Assert.Equal(job.Name, daily.JobCostBoxDisplayName.Last());
            Assert.Equal(hoursBefore + 2.5m, hoursAfter);
            // Submitting the week marks the entry Submitted and makes it read-only.
            Assert.Equal((BaseSmartTimesheetEntry.EntryStatus.Submitted, true), (submitted.Status, submitted.IsReadOnly));
            Assert.Equal(BaseSmartTimesheetEntry.EntryStatus.Submitted, Week().Status);
        }
    }
}
